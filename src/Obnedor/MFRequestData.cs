/*
 * Holds one request attempt's parsed server response and classifies response codes. MFRequestData
 * is filled field by field from the response JSON, and MFResponseCode wraps the code string.
 * MFResponseCode classifies the code by its first character and compares it with plain strings
 * through operator overloads.
 */
using UnityEngine;

namespace Obnedor
{
	/// <summary>
	/// 主にサーバからのJSONのパラメータをプロパティで保持するクラスです
	/// </summary>
	public class MFRequestData
	{
		/// <summary>
		/// Nonzero means the server reported maintenance, which MFRequest turns into a Maintenance
		/// error.
		/// </summary>
		public int maintenanceMode;
		public string maintenanceMessage;
		public string memberId = string.Empty;
		public string appVersionResult;
		public string resourceVersionResult;
		/// <summary>
		/// Starts with a null code so that comparisons and classification work before or without a
		/// response key; a null code can be resent and is not a success.
		/// </summary>
		public MFResponseCode responseCode = new MFResponseCode(null);
		public string requestCode;
		public object data;
		/// <summary>
		/// Bitmask that gains bits during one attempt and is never cleared within it.
		/// </summary>
		public MFRequestErrorType errorType;
		public string errorMessage;

		/// <summary>
		/// Set for a fixed list of response codes during parsing.
		/// </summary>
		public bool needStopApp;
	}

	/// <summary>
	/// レスポンスコードを表現するためのクラスです、stringにキャストすると値を取得できます
	/// <para>また、==演算子によるstringとの比較や、functionでの情報取得機能もあります</para>
	/// </summary>
	public class MFResponseCode
	{
		public MFResponseCode( string c )
		{
			code = c;
		}

		public string code { get; private set; }
		/// <summary>
		/// False only for a code starting with '5'; a null or empty code can be resent. Example:
		/// "4110" gives true and "5000" gives false.
		/// </summary>
		public bool canResend
		{
			get {
				if( !string.IsNullOrEmpty(code) ){
					if(code[0] == '5') {
						return false;
					}
					return true;
				}
				return true;
			}
		}
		/// <summary>
		/// Always false, so retries of a resendable code are limited by the retry count alone.
		/// </summary>
		public bool isWait
		{
			get{
				return false;
			}
		}

		public bool isSuccess {
			get {
				if(!string.IsNullOrEmpty(code)&&code[0] == '2') {
					return true;
				}
				return false;
			}
		}
		public bool isServerError
		{
			get {
				if(!string.IsNullOrEmpty(code)&&code[0] == '5') {
					return true;
				}
				return false;
			}
		}
		public char matter
		{
			get {
				if(!string.IsNullOrEmpty(code)) {
					return code[0];
				}
				return ' ';
			}
		}

		/// <summary>
		/// Drops the first two characters, so "4110" gives "10".
		/// </summary>
		public string reason
		{
			get {
				if(!string.IsNullOrEmpty(code)) {
					return code.Substring(2);
				}
				return string.Empty;
			}
		}

		/* operator overrids */
		public override bool Equals (object obj)
		{
			if (obj is MFResponseCode) {
				return (obj as MFResponseCode).code == code;
			} else if (obj is string){
				return (obj as string) == code;
			}
			return false;
		}
		
		public override int GetHashCode ()
		{
			return base.GetHashCode ();
		}
		
		public static bool operator ==(MFResponseCode rc1, MFResponseCode rc2)
		{
			return rc1.code == rc2.code;
		}
		
		public static bool operator !=(MFResponseCode rc1, MFResponseCode rc2)
		{
			return rc1.code != rc2.code;
		}
		
		/// <summary>
		/// A null wrapper equals only a null string; otherwise the wrapped code is compared by
		/// value.
		/// </summary>
		public static bool operator ==(MFResponseCode rc, string str)
		{
			if ((object)rc == null) {
				return str == null;
			}
			return rc.code == str;
		}
		
		public static bool operator !=(MFResponseCode rc, string str)
		{
			if ((object)rc == null) {
				return str != null;
			}
			return rc.code != str;
		}
		
		public static explicit operator string(MFResponseCode rc)
		{
			return rc.code;
		}
	}
}
