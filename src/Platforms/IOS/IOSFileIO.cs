/*
 * Stores files under Application.persistentDataPath on iOS. On any other platform, Open returns
 * null and Copy does nothing.
 */
using System;
using System.IO;
using UnityEngine;

namespace Platforms.IOS
{
	public class IOSFileIO : FileIO {
	
		public IOSFileIO() {}
		
		public override FileStream Open( string filename , FileAccess fa , FileShare fs ){
			if(Application.platform != RuntimePlatform.IPhonePlayer){
				return null;
			}
			
			FileInfo finfo = new FileInfo( Application.persistentDataPath + "/" + filename );
			// OpenOrCreate creates a missing file empty, so a first read gets an empty stream.
			return finfo.Open( FileMode.OpenOrCreate , fa , fs );
			
		}
		
		
		public override void Copy( string sourceFilename, string dstFilename ){
			if(Application.platform != RuntimePlatform.IPhonePlayer){
				return;
			}
		
			FileInfo finfoSrc = new FileInfo( Application.persistentDataPath + "/" + sourceFilename );
			FileInfo finfoDst = new FileInfo( Application.persistentDataPath + "/" + dstFilename );
			// Overwrites an existing destination, and throws if the source file is missing.
			finfoSrc.CopyTo( finfoDst.FullName, true);
		}
	}
}
