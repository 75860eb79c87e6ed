/*
 * Static helpers that resolve types by name and reach members through reflection. The string
 * overloads look types up with System.Type.GetType, and only GetType also scans every loaded
 * assembly when that fails. All three invoke methods pass through _InvokeMember, which retries
 * with non-public flags after a MissingMethodException. GetField returns default and
 * CreateInstance returns null instead of throwing when the field or type is not found.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Security;

namespace Obnedor.UniLib
{
	public class ReflectionUtility
	{
		/*
		 * TypeInfo 取得用関数 
		 */

		// 検索するアセンブリの名前空間（AssemblyName.Type）が指定がない場合はmscorlibが検索される
		public static Type GetType(string typeName)
		{
			// 名前（フルパス）だけで
			Type type = System.Type.GetType(typeName);
			if (type != null) return type;

			// 存在しなかった場合は読み込み済みの全アセンブリから名前検索
			foreach (var asm in System.AppDomain.CurrentDomain.GetAssemblies()) {
				// Assembly.GetType returns null for an unknown name, so the loop returns the first
				// assembly in GetAssemblies order that defines it.
				type = asm.GetType(typeName);
				if (type != null) return type;
			}

			return null;
		}

		// 外部から操作する場合は使う
		public static object InvokeStaticMethod(string className, string methodName, params object[] args)
		{
			Type classtype = System.Type.GetType(className);
			return _InvokeMember(classtype, methodName, null, args);
		}

		// クラス名の状態で操作する場合は使う
		public static object InvokeMethod(object target, string methodName, params object[] args)
		{
			return _InvokeMember(target.GetType(), methodName, target, args);
		}

		// 外部から操作する場合は使う
		public static object InvokeStaticMethod(Type classtype, string methodName, params object[] args)
		{
			return _InvokeMember(classtype, methodName, null, args);
		}


		static object _InvokeMember(Type t, string methodName, object target, params object[] args)
		{
			// Only InvokeMethod is set on the first try. The second try adds NonPublic, with Instance
			// and Static.
			var bf = System.Reflection.BindingFlags.InvokeMethod;

			// Exceptions other than MissingMethodException from this first call propagate
			// unchanged, and a failure of the retry below is not caught.
			try{
				return t.InvokeMember( methodName, bf, null, target, args );
			}catch(System.MissingMethodException){
				// プライベートメソッドの場合のフラグを指定
				bf = 
					BindingFlags.InvokeMethod | 
						BindingFlags.Instance |
						BindingFlags.Static |
						BindingFlags.NonPublic;
			}

			return t.InvokeMember( methodName, bf, null, target, args );
		}

		// TypeInfo を指定して無理無理変更
		public static T GetField<T>( object target, string name )
		{
			var type = target.GetType();
			// パブリックの検索 BindingFlags.Public
			FieldInfo field = type.GetField( name );
			// The fallback searches non-public instance fields only, so a private static field is
			// not found and default(T) comes back.
			if( field == null ){
				// プライベートの検索
				field = type.GetField(
					name, 
					BindingFlags.GetField | 
					BindingFlags.Instance |
					BindingFlags.NonPublic);
			}
			if( field == null ) {
				// 見付からなかった
				return default(T);
			}	
			// The cast throws InvalidCastException when the stored value is not a T, for example
			// when an int field is read as a string.
			return (T)field.GetValue( target );
		}

		// Class path で生成。
		public static object CreateInstance(string className, params object[] args)
		{
			Type classtype = System.Type.GetType( className );
			return CreateInstance( classtype, args );
		}

		// Type から生成
		public static object CreateInstance(Type t, params object[] args)
		{
			if( t == null ) return null;
			// Activator picks a constructor matching args; with no args the type needs a public
			// parameterless constructor.
			return System.Activator.CreateInstance( t, args );
		}
	}
}
