/*
 * Defines the platform file interface and two static helpers that pick an implementation from
 * Application.platform. Each helper call builds a fresh platform object.
 */
using System.IO;
using UnityEngine;

public abstract class FileIO {

	//abstarct method
	abstract public FileStream Open( string filename , FileAccess fa , FileShare fs );
	abstract public void Copy( string sourceFilename, string dstFilename );

	protected FileIO () {
	}
	
	/// <summary>
	/// Returns null on any platform not listed. The stream is opened read-write with
	/// FileShare.None, so a second open of the same file fails while this one is open.
	/// </summary>
	public static FileStream CreateInstance (string filename) {
		FileStream fs = null;
		switch (Application.platform)
		{
		    case RuntimePlatform.Android:
				fs = new Platforms.Android.AndroidFileIO().Open(filename, FileAccess.ReadWrite, FileShare.None);
		        break;
		    case RuntimePlatform.OSXEditor:
		    case RuntimePlatform.OSXPlayer:
		    case RuntimePlatform.OSXWebPlayer:
		    case RuntimePlatform.OSXDashboardPlayer:
				fs = new Platforms.OSX.OSXFileIO().Open(filename, FileAccess.ReadWrite, FileShare.None);
		        break;
			case RuntimePlatform.IPhonePlayer:
				fs = new Platforms.IOS.IOSFileIO().Open(filename, FileAccess.ReadWrite, FileShare.None);
				break;
		 }
		return fs;
	}

    /// <summary>
    /// On any platform not listed below, this returns without copying anything.
    /// </summary>
    public static void CopyInstance(string src, string dst)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                new Platforms.Android.AndroidFileIO().Copy(src, dst);
                break;
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.OSXWebPlayer:
            case RuntimePlatform.OSXDashboardPlayer:
                new Platforms.OSX.OSXFileIO().Copy(src, dst);
                break;
        }
    }
}
