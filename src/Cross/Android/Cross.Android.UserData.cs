/*
 * Exposes device and app information from the Android side as static members, most of them thin
 * wrappers that call one static Java method through the inherited CallStatic. Each of those
 * members first checks ExistAndroidJavaObject and Skip. Both that check and any exception from the
 * call fall back to a sentinel: an empty string, -1 for the version code, or false for the two
 * existence lookups. Callers never see an exception from these wrappers and must treat the
 * sentinel as an unknown value. CountryCodeSimOrLanguage and IsJapanese are built from the other
 * properties and do not call Java directly.
 */
using UnityEngine;

namespace Cross.Android
{
    /// <summary>
    /// デバイス独自IDアクセスクラス
    /// </summary>
    public class UserData: AndroidBase<UserData>
    {
        ////////////////////////////////////////////////////////
        // Private

        /// <summary>
        /// クラス名のフルパス
        /// </summary>
        protected override string ClassName { get { return "com.obveza.utility.UserData"; } }

        ////////////////////////////////////////////////////////
        // Public

        /// <summary>
        /// 広告ID
        /// </summary>
        /// <value>広告ID</value>
        public static string AdvertisingId
        {
            // Reads the advertising identifier from the Java side, or an empty string when the
            // bridge is unavailable, skipped or throws.
            get
            {
                // The guard runs before any Java call, so with no Java object or with Skip set the
                // property returns empty without touching the bridge. The same pattern repeats in
                // every wrapper below.
                if( !ExistAndroidJavaObject || Skip ) return string.Empty;

                try
                {
                    return CallStatic<string>( "getAdvertisingId" );
                }
                catch
                {
                    // Any exception from the call is swallowed, so a failing lookup looks the same
                    // as a missing value.
                    return string.Empty;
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
                if( !ExistAndroidJavaObject || Skip ) return string.Empty;

                try
                {
                    // The result of getDeviceId is passed through unchanged. Utility.DeviceId
                    // falls back to MacAddress when this comes back empty.
                    return CallStatic<string>( "getDeviceId" );
                }
                catch
                {
                    return string.Empty;
                }
            }
        }
				
		/// <summary>
        /// 端末型番
        /// </summary>
        /// <returns>端末型番</returns>
        public static string DeviceModel
        {
            get
            {
                if( !ExistAndroidJavaObject || Skip ) return string.Empty;

                try
                {
                    return CallStatic<string>( "getDeviceModel" );
                }
                catch
                {
                    return string.Empty;
                }
            }
        }	

        /// <summary>
        /// Macアドレス
        /// </summary>
        /// <returns>Macアドレス</returns>
        public static string MacAddress
        {
            get
            {
                if( !ExistAndroidJavaObject || Skip ) return string.Empty;

                try
                {
                    // Second source tried by Utility.DeviceId, after DeviceId.
                    return CallStatic<string>( "getMacAddress" );
                }
                catch
                {
                    return string.Empty;
                }
            }
        }
		
		/// <summary>
        /// パッケージ名
        /// </summary>
        /// <returns>パッケージ名</returns>
        public static string PackageName
        {
            get
            {
                if( !ExistAndroidJavaObject || Skip ) return string.Empty;

                try
                {
                    return CallStatic<string>( "getPackageName" );
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// ユーザーの国コードを取得する( 2桁 )
        /// </summary>
        /// <value>国コード</value>
        public static string CountryCode
        {
            get
            {
                if( !ExistAndroidJavaObject || Skip ) return string.Empty;

                try
                {
                    // Utility.CountryCode and Utility.Japanese read this value.
                    return CallStatic<string>( "getCountryCode" );
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Simカードから国名を取得する（2桁）
        /// </summary>
        /// <returns>国コード</returns>
        public static string CountryCodeSim
        {
            get
            {
                if( !ExistAndroidJavaObject || Skip ) return string.Empty;

                try
                {
                    // An empty result here makes CountryCodeSimOrLanguage fall back to
                    // CountryCode.
                    return CallStatic<string>( "getCountryCodeSim" );
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Simカードがない場合は、通常の国名を取得する（2桁）
        /// </summary>
        /// <returns>国コード</returns>
        public static string CountryCodeSimOrLanguage
        {
            get
            {
                // Reads the SIM code first. Both it and CountryCode apply their own guard and
                // catch, so the result is empty only when both sources give nothing. Example: an
                // empty SIM code with CountryCode "JP" returns "JP", while a SIM code of "US"
                // returns "US" without reading CountryCode.
                var sim = CountryCodeSim;
                return string.IsNullOrEmpty( sim ) ? CountryCode : sim;
            }
        }

        /// <summary>
        /// バージョン番号
        /// </summary>
        /// <value>バージョン番号</value>
        public static int VersionCode
        {
            get
            {
                // -1 is the failure sentinel for the version code, in place of the empty string
                // that the string members use.
                if( !ExistAndroidJavaObject || Skip ) return -1;

                try
                {
                    return CallStatic<int>( "getVersionCode" );
                }
                catch
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// バージョン名
        /// </summary>
        /// <value>バージョン名</value>
        public static string VersionName
        {
            get
            {
                if ( !ExistAndroidJavaObject || Skip ) return string.Empty;

                try
                {
                    return CallStatic<string>( "getVersionName" );
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// 日本ユーザーフラグ
        /// </summary>
        /// <value><c>true</c> if japanese; otherwise, <c>false</c>.</value>
        public static bool IsJapanese
        {
            get
            {
                var countryCode = CountryCode;

                // A null or empty code gives false before any ToLower call.
                if( string.IsNullOrEmpty( countryCode ) ) return false;
                // Lower-cases before comparing, so "JP" and "jp" both give true.
                return CountryCode.ToLower() == "jp";
            }
        }

        /// <summary>
        /// アプリ名で判定
        /// </summary>
        /// <returns><c>true</c>, if application from application name was existed, <c>false</c> otherwise.</returns>
        public static bool IsExistApplicationFromApplicationName( string applicationName )
        {
            // Both existence checks return false on an unavailable bridge or a thrown call. False
            // therefore means either "not installed" or "could not be determined".
            if( !ExistAndroidJavaObject || Skip ) return false;

            try
            {
                // The application name is passed as the single argument to the Java method.
                return CallStatic<bool>( "isExistApplicationFromApplicationName", applicationName );
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// パッケージ名で判定
        /// </summary>
        /// <returns><c>true</c>, if application from package name was existed, <c>false</c> otherwise.</returns>
        public static bool IsExistApplicationFromPackageName( string packageName )
        {
            if( !ExistAndroidJavaObject || Skip ) return false;

            try
            {
                return CallStatic<bool>( "isExistApplicationFromPackageName", packageName );
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// セーブ用ストレージディレクトリ
        /// </summary>
        /// <value>セーブ用ストレージディレクトリ</value>
        public static string SaveStorageDirectory
        {
            get
            {
                if( !ExistAndroidJavaObject || Skip ) return string.Empty;

                try
                {
                    // Utility builds the generated-ID file path by appending a file name to this
                    // value. An empty result makes that path just the bare file name.
                    return CallStatic<string>( "getSaveStorageDirectory" );
                }
                catch
                {
                    return string.Empty;
                }
            }
        }
    }
}
