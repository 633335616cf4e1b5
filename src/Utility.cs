/*
 * Static facade over Cross.Android.UserData, adding two behaviours of its own. GenerateId keeps a
 * string in a text file under SaveStorageDirectory. DeviceId takes the first non-empty value from
 * the native device ID, the MAC address and a value saved in PlayerPrefs. The other properties
 * pass the native values through unchanged, including their empty or -1 sentinels.
 */
using UnityEngine;
using System.IO;
using Cross;
using Cross.Android;

public class Utility: Singleton<Utility>
{
    private const string DeviceIdKey = "Utility.DeviceIdKey";
    private const string GenerateIdFile = "GenerateId.txt";

    /// <summary>
    /// Holds the last value read by the GenerateId getter; the setter does not update it.
    /// </summary>
    private static string generateId = string.Empty;

    /// <summary>
    /// 日本ユーザーフラグ
    /// </summary>
    /// <value><c>true</c> if japanese; otherwise, <c>false</c>.</value>
    public static bool Japanese { get { return CountryCode.ToLower() == "jp"; } }

    /// <summary>
    /// 広告ID
    /// </summary>
    /// <value>広告ID</value>
    public static string AdvertisingId { get { return Cross.Android.UserData.AdvertisingId; } }
	
	/// <summary>
    /// ユーザー独自生成ID
    /// </summary>
    /// <value>ユーザー独自生成ID</value>
    public static string GenerateId
	{
		get
		{
			/// 読込
            var filename = SaveStorageDirectory + GenerateIdFile;

			Debug.Log( "GenerateId Read : " + filename );
			// The path is the storage directory and the file name joined with no separator added.
			// A missing file returns null rather than an empty string, which marks that no ID has
			// been saved yet.
			if ( File.Exists( filename ) )
            {
                using ( StreamReader sr = new StreamReader( filename ) )
                {	
                    generateId = sr.ReadToEnd();
					sr.Close();
				}
				return generateId;
			}
			return null;       	
		}
		
		set
		{
            // A null value is stored as an empty file, so a later read returns an empty string,
            // not null.
            if( value == null ) value = string.Empty;

            var filename = SaveStorageDirectory + GenerateIdFile;

            /// 作成
            Debug.Log( "GenerateId Write : " + filename );

            // Creates or truncates the file before the writer opens it with append set to false,
            // so the file holds only the new value.
            using( FileStream fStream = File.Create( filename ) ){ fStream.Close(); };
			
            using( StreamWriter sw = new StreamWriter( filename, false ) )
            {	
                for( int i = 0, n = value.Length;  i < n; ++i )
	            {
                    sw.Write( value[i] );
	            }
				sw.Close();
			}
		}
	}

    /// <summary>
    /// 端末ID
    /// </summary>
    /// <value>端末ID</value>
    public static string DeviceId
    {
        get
        {
            string id = UserData.DeviceId;
            // Fallback order is the native device ID, then the MAC address, then the stored
            // PlayerPrefs value, which defaults to an empty string.
            if( !string.IsNullOrEmpty( id ) ) return id;

            id = UserData.MacAddress;
            if( !string.IsNullOrEmpty( id ) ) return id;

            id = PlayerPrefs.GetString( DeviceIdKey, string.Empty );

            return id;
        }
        set
        {
            // Only the PlayerPrefs fallback is written. A value set here is returned by the getter
            // only while both native lookups come back empty. Save writes it to disk at once.
            PlayerPrefs.SetString( DeviceIdKey, value );
            PlayerPrefs.Save();
        }
    }

	/// <summary>
    /// 端末型番
    /// </summary>
	public static string DeviceModel { get { return UserData.DeviceModel; } }

    /// <summary>
    /// ユーザーの国コードを取得する( 2桁 )
    /// </summary>
    /// <value>国コード</value>
    public static string CountryCode { get { return UserData.CountryCode; } }

    /// <summary>
    /// Simカードから国名を取得する（2桁）
    /// </summary>
    public static string CountryCodeSim { get { return UserData.CountryCodeSim; } }

    /// <summary>
    /// Simカードがない場合は、通常の国名を取得する（2桁）
    /// </summary>
    public static string CountryCodeSimOrLanguage { get { return UserData.CountryCodeSimOrLanguage; } }
	
	/// <summary>
    /// バージョン番号
    /// </summary>
    /// <value>バージョン番号</value>
    public static int VersionCode { get { return UserData.VersionCode; } }

    /// <summary>
    /// バージョン名
    /// </summary>
    /// <value>バージョン名</value>
    public static string VersionName { get { return UserData.VersionName; } }
	
	/// <summary>
    /// セーブ用ストレージディレクトリ
    /// </summary>
    /// <value>セーブ用ストレージディレクトリ</value>
    public static string SaveStorageDirectory { get { return UserData.SaveStorageDirectory; } }
}
