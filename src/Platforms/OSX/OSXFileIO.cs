/*
 * File access for the macOS editor and players that resolves each name under
 * Application.persistentDataPath. On any other platform Open returns null and Copy does nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Xml.Serialization;
using Coroutine = System.Collections.IEnumerator;

namespace Platforms.OSX {
	public class OSXFileIO: FileIO {

		public OSXFileIO(){
		}

		public override FileStream Open(System.String filename, FileAccess fa, FileShare fs){


			switch(Application.platform){

			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.OSXWebPlayer:
			case RuntimePlatform.OSXDashboardPlayer:

				var dataFile = new FileInfo(Application.persistentDataPath + "/" + filename);
				// OpenOrCreate creates the file when it is missing instead of throwing.
				return dataFile.Open(FileMode.OpenOrCreate, fa, fs);

			default:
				return null;
			}
		}

		public override void Copy(System.String sourceFilename, System.String dstFilename){

			switch(Application.platform){

			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.OSXWebPlayer:
			case RuntimePlatform.OSXDashboardPlayer:

				var dataFile = new FileInfo(Application.persistentDataPath + "/" + sourceFilename);
				var dstFile = new FileInfo(Application.persistentDataPath + "/" + dstFilename);
				// Passing true overwrites an existing destination file.
				dataFile.CopyTo(dstFile.FullName, true);
				break;

			}
		}
	}
}
