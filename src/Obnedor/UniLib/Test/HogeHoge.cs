/*
 * Holds fields and methods at public, protected and private access, as instance and static
 * members, with and without a string argument. Each method returns a fixed text built from no and
 * the argument, so the results of reflective calls can be checked against them.
 */
using UnityEngine;
using Obnedor.UniLib;

namespace Obnedor.UniLib.Test {
	public class HogeHoge {

		public int no;

		public int pub_value = 1;
		protected int protected_value = 2;
		private int private_value = 3;

		// テストファンクション

		public string PubMethod(){ return "ok:" + no; }
		protected string ProtectedMethod(){ return "ok:" + no; }
		private string PrivateMethod(){ return "ok:" + no; } 

		/// <summary>
		/// Each overload shares its name with a parameterless method; with no = 2 and argument "x"
		/// the result is "ok:2:x".
		/// </summary>
		public string PubMethod(string str){ return "ok:" + no + ":" + str; }
		protected string ProtectedMethod(string str){ return "ok:" + no + ":" + str; }
		private string PrivateMethod(string str){ return "ok:" + no + ":" + str; } 

		public static string StaticPubMethod(){ return "ok"; }
		protected static string StaticProtectedMethod(){ return "ok"; }
		private static string StaticPrivateMethod(){ return "ok"; } 

		public static string StaticPubMethod(string str){ return "ok:" + str; }
		protected static string StaticProtectedMethod(string str){ return "ok:" + str; }
		private static string StaticPrivateMethod(string str){ return "ok:" + str; } 
	}
}
