/*
 * Shows a URL in an inline Android web view through EtceteraAndroid and closes it again. The
 * webViewDisp flag allows only one open view at a time.
 */
using UnityEngine;

namespace Obnedor
{
public partial class WebView  
{
	private bool webViewDisp =false;
	private string URL_INFO = "http://webview.example/";
	private float DefaultAspectWidth = 2.0f;
	private float DefaultAspectHeight = 3.0f;
	public WebView(int width,int height){
		DefaultAspectWidth = width;
		DefaultAspectHeight = height;
	}
	
	public void OpenWeb (string url,float rateX,float rateY,float rateWidth,float rateHeight)
	{
		// An empty url reuses the previous URL_INFO.
		if(url.Length>0){
			URL_INFO = url;
		}
		// A call while a view is shown returns here, after URL_INFO has already been updated.
		if(!webViewDisp){
			webViewDisp = true;
		}else{
			return;
		}
		
		Vector4 convert = new Vector4(rateX,rateY,rateWidth,rateHeight);
		//アスペクト違うのを吸収するための処理
		ExchangePosition(ref convert);

		// The casts truncate toward zero, so 10.9 becomes 10.
		int convertX = (int)convert.x;  
		int convertY = (int)convert.y;
		int convertWidth = (int)convert.z; 
		int convertHeight = (int)convert.w; 

		EtceteraAndroid.inlineWebViewShow (URL_INFO,convertX,convertY,convertWidth,convertHeight);
	}

	public void CloseWeb()
	{
		if (webViewDisp) 
		{
			EtceteraAndroid.inlineWebViewClose ();
			webViewDisp = false;
		}
	}
}
}
