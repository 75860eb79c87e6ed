/*
 * Wraps a Java support object reached through Unity's Android bridge. Init caches the UnityPlayer
 * class and the library class, Setup creates the single Java instance from the current activity,
 * and nearly every other method forwards to that instance, so Init and then Setup must run first.
 * In the Unity editor many calls skip Java and return a fixed value instead. Product, payment,
 * restore and account calls pass a GameObject's name rather than a reference, because only strings
 * and Java objects cross the bridge. A local player ID is kept apart from all this in PlayerPrefs.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text;

namespace Obnedor
{
    public class MobaFramework
    {
        //-------------------------------------------------
        // PlayerPrefs保存用のSocialIDをOpenSocialViewerIDに決めうちに
        static private string _socialID = null;
        /// <summary>
        /// Reads the ID once and caches it in _socialID. Later reads return the cached value, so
        /// the same ID holds for the whole session, and across launches until PlayerPrefs is
        /// cleared.
        /// </summary>
        public static string OpenSocialViewerID
        {
            get
            {
                if (string.IsNullOrEmpty(_socialID))
                {
                    if (PlayerPrefs.HasKey("DebugSocialID"))
                    {
                        _socialID = PlayerPrefs.GetString("DebugSocialID");
                    }
                    else
                    {
                        // On first use the clock's tick count, in 100-nanosecond units, becomes
                        // the ID. Save runs at once so that a crash before Unity's own save cannot
                        // produce a fresh ID on the next launch.
                        _socialID = DateTime.Now.Ticks.ToString();
                        PlayerPrefs.SetString("DebugSocialID", _socialID);
                        PlayerPrefs.Save();
                    }
                }

                return _socialID;
            }
        }

        //-------------------------------------------------
        static AndroidJavaClass unityPlayer;
        static AndroidJavaClass mobaframeworkClass;
        static AndroidJavaObject mobaframeworkInstance;

        /// <summary>
        /// Sets the instance to null. Every forwarding call made before Setup has created it
        /// dereferences null and throws a NullReferenceException.
        /// </summary>
        public static void Init(){
            unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            mobaframeworkClass = new AndroidJavaClass("jp.co.obtazo.framework.unity.MobaFrameworkForUnity");
            mobaframeworkInstance = null;
        }

        //Setup(string basepath, string version, string service_name, string keychain_group, string nmpidaccessGroup, string key)
        public static void Setup(string basepath, string version, string service_name, string keychain_group, string nmpidaccessGroup, string key){
        }

        //Setup(NSString *hostname, NSString *version, NSString *accessKey_crypto, NSString *accessKey_iv, NSString *sharedKey_crypto, NSString *sharedKey_iv,
                //NSString *nmpidKey_crypto, NSString *nmpidKey_iv, NSString *service, NSString *accessGroup, NSString *nmpidaccessGroup,
                //NSString *signature, bool logEnabled)
        public static void Setup(string hostname, string version,
                                 string accessKey_crypto, string accessKey_iv,
                                 string sharedKey_crypto, string sharedKey_iv,
                                 string nmpidKey_crypto, string nmpidKey_iv,
                                 string service, string accessGroup, string nmpidaccessGroup,
                                 string signature){
            // In the editor no Java instance is created. Methods without their own editor check
            // (GetUUID, ResetUUID, UnbindGoogleService, GetRestoreItemNum and the account methods)
            // therefore only work in a device build.
            if(isEditor == false){
                // Library logging is always off here. No parameter controls it.
                bool logEnabled = false;
                // The activity is read from UnityPlayer's static currentActivity field when Setup
                // runs. It is the context handed to the Java side.
                AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                // The 14 arguments are matched to the Java CreateInstance signature by position,
                // so their order must not change.
                mobaframeworkInstance = mobaframeworkClass.CallStatic<AndroidJavaObject>("CreateInstance", currentActivity, hostname, version,
                                                                                            accessKey_crypto, accessKey_iv,
                                                                                            sharedKey_crypto, sharedKey_iv,
                                                                                            nmpidKey_crypto, nmpidKey_iv,
                                                                                            service, accessGroup, nmpidaccessGroup,
                                                                                            signature, logEnabled);
            }
        }

        //+ (NSString *)GetUUID
        public static string GetUUID(){
            return mobaframeworkInstance.Call<string>("GetUUID");
        }
            
        //+ (NSString *)GetSharedUUID
        public static string GetSharedUUID(){
            return mobaframeworkInstance.Call<string>("GetSharedUUID");
        }
            
        //+ (NSString *)GetNmpidUUID
        public static string GetNmpidUUID(){
            return mobaframeworkInstance.Call<string>("GetNmpidUUID");
        }
            
        //+ (NSDictionary *)MakeHeaders
        public static string MakeHeaders(){
            // In the editor callers get null instead of header data, and must handle that case.
            if(isEditor){
                return null;
            }
            return mobaframeworkInstance.Call<string>("MakeHeaders");
        }
            
        //+ (NSString *)ResetUUID
        public static string ResetUUID(){
            return mobaframeworkInstance.Call<string>("ResetUUID");
        }
        //+ (void)GetProductList:(NSString *)itemType callbackObject:(id)target
        public static bool GetProductList(string item_type, GameObject target){
            // The editor path logs the call and sends EditorCallGetProdictList to the target.
            // Because of DontRequireReceiver, a target with no such method raises no error. The
            // result counts as success.
            if(isEditor){
                Debug.Log ("Call GetProductList [" + item_type + "] target : " + target.name);
                target.SendMessage("EditorCallGetProdictList", SendMessageOptions.DontRequireReceiver);
                return true;
            }
            else{
                // Returns false without calling Java when there is no target or no item type.
                if(target == null || string.IsNullOrEmpty(item_type)){
                    return false;
                }
                //オブジェクトチェック
                Component[] comps = target.GetComponents<Component>();
                bool isProductCallback = false;
                foreach(Component c in comps){
                    if(c is IAndroidProductRequestCallback){
                        isProductCallback = true;
                    }
                }
                if(!isProductCallback){
                    DeviceConsole.Log("PaymentProduct CallbackObject not IProductRequestListener.");
                    return false;
                }
                // The boolean comes straight from the Java RequestProductInfo call. Java receives
                // only the target's name.
                return mobaframeworkInstance.Call<bool>("RequestProductInfo", item_type, target.name);
            }
        }

        //+ (void)PaymentProduct:(NSString *)productID fwProductInfo:(tFWProductInfo *)productInfo callbackObject:(id)target
        public static bool PaymentProduct(FWProductInfo product, GameObject target){
            // There is no editor branch here, so this path always reaches the Java instance once
            // the inputs pass the checks.
            if(target == null || product == null){
                return false;
            }
            // All three callback interfaces must be present on the target, but they may sit on
            // different components. For example, component A implementing payment and
            // start-billing plus component B implementing consume passes the check.
            Component[] comps = target.GetComponents<Component>();
            bool isPaymentCallback = false;
            bool isStartBillingCallback = false;
            bool isConsumeCallback = false;

            foreach(Component c in comps){
                if(c is IAndroidPaymentProductCallback){
                    DeviceConsole.Log ("PaymentProduct CallbackObject is IAndroidPaymentProductCallback");
                    isPaymentCallback = true;
                }
                if(c is IAndroidStartBillingCallback){
                    DeviceConsole.Log ("PaymentProduct CallbackObject is IAndroidStartBillingCallback");
                    isStartBillingCallback = true;
                }
                if(c is IAndroidConsumeCallback){
                    DeviceConsole.Log ("PaymentProduct CallbackObject is IAndroidConsumeCallback");
                    isConsumeCallback = true;
                }
            }
            if(isPaymentCallback && isStartBillingCallback && isConsumeCallback){
                DeviceConsole.Log ("mobaframeworkInstance.Call PaymentProduct " + target.name);
                // Passes the wrapped Java product object kept in the FWProductInfo, which
                // GetProductInfo builds.
                return mobaframeworkInstance.Call<bool>("PaymentProduct", product.javaInfo, target.name); 
            }
            DeviceConsole.Log("PaymentProduct CallbackObject not IAndroidPaymentProductCallback or IAndroidStartBillingCallback or .IAndroidConsumeCallback");
            return false;
        }


        //+ (tFWProductInfo*) GetProductInfo:(NSString*)product_id
        public static FWProductInfo GetProductInfo(string product_id){
            // Returns null in the editor and when Java finds no product for the ID. Otherwise it
            // wraps the returned Java object for later use by PaymentProduct.
            FWProductInfo info = null;
            if(isEditor){
                return null;
            }
            else{
                AndroidJavaObject javaInfo = mobaframeworkInstance.Call<AndroidJavaObject>("GetProductInfo", product_id);
                if(javaInfo == null){
                    return null;
                }
                info = new FWProductInfo(javaInfo);
                return info;
            }
        }

        //+ (BOOL) SetupBaseHostpath:(NSString*)url
        public static bool SetupBaseHostpath(){
            // Editor runs report success without doing anything.
            if(isEditor){
                return true;
            }
            return mobaframeworkInstance.Call<bool>("SetupBaseHostpath");
        }

        //+ (NSString*) GetBaseHostpath
        public static string GetBaseHostpath(){
            // In the editor no host path is available, so callers receive null.
            if(isEditor){
                return null;
            }
            return mobaframeworkInstance.Call<string>("GetBaseHostpath");
        }

        //+ (void) SetBaseHostpath:(NSString*)url
        public static void SetBaseHostpath(string url){
            // Host path changes are ignored in the editor.
            if(isEditor){
                return;
            }
            mobaframeworkInstance.Call("SetBaseHostpath", url);
        }

        //+ (void) AddFrameworkSite:(NSString*)url
        public static void AddFrameworkSite(string url){
            // Site registration is ignored in the editor.
            if(isEditor){
                return;
            }
            mobaframeworkInstance.Call("AddFrameworkSite", url);
        }
        //+ (void)UnbindGoogleService
        public static void UnbindGoogleService(){
            // Unlike Destroy, this has no null check and needs Setup to have run.
            mobaframeworkInstance.Call("UnbindGoogleService");
        }

        //+ (BOOL)RestorePayments:(id)target
        public static void RestorePayments(string callback_object_name, bool force_restore=false){
            if(isEditor){
                return;
            }
            // force_restore defaults to false and is passed through unchanged. Editor runs return
            // above without any restore.
            mobaframeworkInstance.Call("RestorePayments", callback_object_name, force_restore);
            return;
        }

        /// <summary>
        /// Only the Windows and macOS editors count as the editor. Every other platform value takes
        /// the device path.
        /// </summary>
        static bool isEditor{
            get{
                return Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor;
            }
        }

        //+[KSPaymentMan RestoreItemNum:callbackObjectName]
        public static void GetRestoreItemNum(string callback_object_name){
            // Logs before and after the Java call, so a missing END line points at the
            // RestoreItemNum call itself.
            DeviceConsole.Log("GetRestoreItemNum");
            DeviceConsole.Log(callback_object_name);

            mobaframeworkInstance.Call("RestoreItemNum", callback_object_name);
            DeviceConsole.Log("GetRestoreItemNum END" + callback_object_name);
        }
        //iOS

        //+(BOOL)AuthnationUUIDByKeychain;
        public static bool AuthnationUUIDByKeychain(){
            return true;
        }
        //+ (NSString *) GetKeychainHandoverCode;
        public static string GetKeychainHandoverCode(){
            return string.Empty;
        }
        //+ (BOOL)ResetKeychainHandoverCode;
        public static bool ResetKeychainHandoverCode(){
            return true;
        }
        //+ (NSString *) GetUserDefaultsHandoverCodeByiCloud;
        public static string GetUserDefaultsHandoverCodeByiCloud(){
            return string.Empty;
        }
        //+ (NCiCloudStoreState) SetUserDefaultsHandoverCodeByiCloud:(NSString *)code;
        public static int SetUserDefaultsHandoverCodeByiCloud(string code){
            return 1;
        }

        // Android

        // Fwk7.6: add Destroy for android

        /// <summary>
        /// 現在のアクティビティが破棄されたときに呼ぶ
        /// </summary>
        public static void Destroy(){
            // Meant for when the activity is destroyed. If Setup never created the instance, it
            // only logs.
            DeviceConsole.Log("Unbind Google Service for MobaFrameWork");
            //WSLoginIDとGoogleサービスの接続を切る
            if(mobaframeworkInstance != null){
                mobaframeworkInstance.Call("UnbindGoogleService");
            }
        }

        /// <summary>
        /// アプリケーションがインストールされているか
        /// </summary>
        static private bool IsApplicationInstalled(string urlschema, Dictionary<string, object> options = null){
            // Reads signature_hash from options and asks Java whether the named package matches
            // that signature.
            return mobaframeworkInstance.Call<bool>("IsMatchSignaturePackageName", urlschema, options != null ? (string)options["signature_hash"] : string.Empty);
        }
        /// <summary>
        /// Android : 指定したURLスキーマのアプリケーションがインストールされているか
        /// </summary>
        /// <returns>
        /// true:インストール済み
        /// </returns>
        /// <param name="package_name">bundleId or PackageName</param>
        /// <param name="signature_hash">SignatureHashKey</param>
        static public bool IsApplicationInstalledAndroid(string package_name, string signature_hash){
            // Wraps the signature in a one-entry dictionary, the form IsApplicationInstalled
            // reads.
            var urlschema = package_name;
            var options = new Dictionary<string, object>();
            options.Add("signature_hash", signature_hash);
            return MobaFramework.IsApplicationInstalled(urlschema, options);
        }
        static public bool IsApplicationInstalledIOS(string urlschema){
            return MobaFramework.IsApplicationInstalled(urlschema);
        }
        //+ (void) RegistHandoverAccount:(NSString*)account callback:(void (^)())callback;
        public static void RegistHandoverAccount(string account, IAndroidGoogleAuthnationCallback callback_object, System.Action<string> callback){
            // The delegate is stored on the callback object before the Java request starts, so it
            // is already in place when a result comes back. Java gets the target GameObject's name
            // and the account.
            Debug.Log ("RegistHandoverAccount start");
            callback_object.setOnAuthnationGoogleAccountByUUIDCallback (callback);
            mobaframeworkInstance.Call("AuthnationGoogleAccountByUUID", callback_object.getTargetGameObject().name, account);
        }
        //+ (void) AuthnationHandoverAccount:(NSString*)account callback:(void (^)())callback;
        public static void AuthnationHandoverAccount(string account, IAndroidGoogleAuthnationCallback callback_object, System.Action<string> callback){
            Debug.Log ("RestoreHandoverAccount start");
            // The Java method name string must stay exactly as written to match the Java side.
            callback_object.setOnAuthnationUUIDByGoogleAccountCallback (callback);
            mobaframeworkInstance.Call("AuthnationUUIDByGooleAccount", callback_object.getTargetGameObject().name, account);
        }
        //+ (void) IsRegistedLocalHandoverCode:(NSString*)account callback:(void (^)())callback;
        public static void IsRegistedLocalHandoverCode(string account, IAndroidGoogleAuthnationCallback callback_object, System.Action<string> callback){
             Debug.Log ("IsRegistedLocalHandoverCode start");
             // Same order as the other handover calls: store the delegate first, then call Java.
             callback_object.setOnIsRegistedGoogleAccountHandoverCodeCallback (callback);
             mobaframeworkInstance.Call("IsRegistedGoogleAccountHandoverCode", callback_object.getTargetGameObject().name, account);
        }
        //+ (void) ClearAccountHandover:(NSString*)account callback:(void (^)())callback;
        public static void ClearAccountHandover(string account, IAndroidGoogleAuthnationCallback callback_object, System.Action<string> callback){
             Debug.Log ("ClearAccountHandover start");
             // Registers the unregister-result delegate before asking Java to remove the account's
             // handover link.
             callback_object.setOnUnregistGoogleAccountHandoverCallback (callback);
             mobaframeworkInstance.Call("UnregistGoogleAccountHandover", callback_object.getTargetGameObject().name, account);
        }

        /// <summary>
        /// Both the picked-account delegate and the cancel delegate are set before the picker
        /// opens, so either outcome has a handler.
        /// </summary>
        public static void PickupAccount(string picker_title, IAndroidGoogleAuthnationCallback callback_object, System.Action<string> callback, System.Action cancel_callback){
             Debug.Log ("PickupAccount");
             callback_object.setOnPickupGoogleAccountCallback (callback);
             callback_object.setOnCacnelPickupGoogleAccountCallback (cancel_callback);
             mobaframeworkInstance.Call("ShowAccountPicker", callback_object.getTargetGameObject().name, picker_title);
        }


    }
}
