/*
 * Android FileIO that resolves every file name under Application.persistentDataPath; on any other
 * platform Open returns null and Copy does nothing.
 */
using System.IO;

namespace Platforms.Android{
	public class AndroidFileIO : FileIO {
		public AndroidFileIO(){
		}

        public override System.IO.FileStream Open(string filename, System.IO.FileAccess fa, System.IO.FileShare fs)
        {
            if( UnityEngine.Application.platform != UnityEngine.RuntimePlatform.Android )
            {
                return null;
            }
			FileInfo f = new FileInfo(UnityEngine.Application.persistentDataPath + "/" + filename);
			// OpenOrCreate creates the file when it does not exist, so opening never fails for a
			// missing file.
			return f.Open(FileMode.OpenOrCreate, fa, fs);
        }

        public override void Copy(string sourceFilename, string dstFilename)
        {
            if( UnityEngine.Application.platform != UnityEngine.RuntimePlatform.Android )
            {
                return;
            }
            FileInfo sf = new FileInfo(UnityEngine.Application.persistentDataPath + "/" + sourceFilename);
            FileInfo df = new FileInfo(UnityEngine.Application.persistentDataPath + "/" + dstFilename);
            // Passing true overwrites an existing destination file.
            sf.CopyTo(df.FullName, true);
        }
	}
}
