using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace JALNEDOR
{
    public static class FileExtensions
    {
        private static string _basePath = string.Empty;
        public static string BasePath
        {
            get
            {
                if (string.IsNullOrEmpty(_basePath))
                {
                    var package = Application.identifier;

#if UNITY_EDITOR || !UNITY_ANDROID
                    _basePath = Application.persistentDataPath;
#elif UNITY_ANDROID
                    using (var jc = new AndroidJavaClass("android.os.Environment"))
                    {
                        using (var jco = jc.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
                        {
                            _basePath = jco.Call<string>("getPath");
                        }
                    }

                    if (string.IsNullOrEmpty(_basePath))
                    {
                        _basePath = Application.persistentDataPath;
                    }
                    else
                    {
                        _basePath += "/" + Application.companyName + "/" + package;
                    }
#endif
                }

                return _basePath;
            }
        }

        public static FileStream CreateFile(string path)
        {
            return CreateFile(path, true);
        }

        public static FileStream CreateFile(string path, bool force)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            Action<string, string, System.Exception> errorLog = delegate (string _title, string _path, System.Exception _exception)
            {
                Debug.Log(_title + "\nPath : " + _path + "\nException : " + _exception + "\nパーミッションを許可していない可能性があります\nOtherSettingsのWriteAccessがExternal(SDCard)になっていない可能性があります");
            };

            var parent = Path.GetDirectoryName(path);
            if (!Directory.Exists(parent))
            {
                try
                {
                    Directory.CreateDirectory(parent);
                }
                catch (System.Exception exception)
                {
                    errorLog("フォルダ作成失敗", parent, exception);
                    return null;
                }
            }

            var stream = default(FileStream);

            Func<FileStream> create = delegate ()
            {
                try
                {
                    return File.Create(path);
                }
                catch (System.Exception exception)
                {
                    errorLog("ファイル作成失敗", path, exception);
                    return null;
                }
            };

            if (File.Exists(path))
            {
                if (force)
                {
                    var isDelete = false;
                    try
                    {
                        File.Delete(path);
                        isDelete = true;
                    }
                    catch (System.Exception exception)
                    {
                        errorLog("ファイル削除失敗", path, exception);
                    }

                    if (isDelete)
                    {
                        stream = create();
                    }
                }
                else
                {
                    try
                    {
                        stream = File.Open(path, FileMode.Open);
                    }
                    catch
                    {
                        Debug.Log("ファイルオープン");
                    }
                }
            }
            else
            {
                stream = create();
            }

            return stream;
        }

        public static void WriteTextFile(string path, string text)
        {
            if (text == null)
            {
                text = string.Empty;
            }

            var fullPath = BasePath + "/" + path;
            if (!fullPath.Contains(".txt"))
            {
                fullPath += ".txt";
            }

            Debug.Log("FileExtensions.WriteTextFile(string path, string text) Path : " + fullPath);

            var stream = CreateFile(fullPath);
            if (stream != null)
            {
                stream.Close();

                using (var streamWriter = new StreamWriter(fullPath, false))
                {
                    var length = text.Length;
                    for (int n = 0; n < length; n++)
                    {
                        streamWriter.Write(text[n]);
                    }

                    streamWriter.Close();
                }
            }
        }

        public static string ReadTextFile(string path)
        {
            var fullPath = BasePath + "/" + path;
            if (!fullPath.Contains(".txt"))
            {
                fullPath += ".txt";
            }

            Debug.Log("FileExtensions.ReadTextFile(string path) Path : " + fullPath);

            if (File.Exists(fullPath))
            {
                var text = string.Empty;
                using (var streamReader = new StreamReader(fullPath))
                {
                    text = streamReader.ReadToEnd();
                    streamReader.Close();
                }

                Debug.Log(text);

                return text;
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
