/*
 * Draws a string as a row of NGUI sprites, one per character, taken from a custom font's atlas.
 * Each property setter raises hadChanged. Update, or the setter itself outside play mode, then
 * runs ChangeProperty, which resizes the pool to the text length, assigns each sprite its image,
 * and positions and layers the sprites. OnEnable fills the pool from existing child sprites, so
 * saved children are reused.
 */
using System.Collections.Generic;
using UnityEngine;


[ExecuteInEditMode]
[AddComponentMenu("Obnedor/NGUIExtends/UICustomFontLabel")]
public class UICustomFontLabel : MonoBehaviour {
	public enum Align {
		MiddleCenter,
		MiddleLeft,
		MiddleRight,
		TopCenter,
		TopLeft,
		TopRight,
		BottomCenter,
		BottomLeft,
		BottomRight,
	}


	/// <summary>
	/// The override atlas is used only when a custom font is set; with no font the result is null.
	/// </summary>
	private UIAtlas activeAtlas {
		get {
			if (customFont == null) return null;

			if (overrideAtlas != null) {
				return overrideAtlas;
			}else {
				return customFont.atlas;
			}
		}
	}
	public UICustomFont customFont;
	public UIAtlas overrideAtlas;

	#region serialize
	[SerializeField]
	private bool _hadChanged;
	public bool hadChanged {
		get { return _hadChanged; }
		// Outside play mode the rebuild runs at once, so edits show in the editor without waiting
		// for Update.
		set {
			if(_hadChanged != value){
				_hadChanged = value;
				if(_hadChanged && !Application.isPlaying){
					ChangeProperty();
				}
			}
		}
	}
	[SerializeField]
	private UICustomFontLabel.Align _align;
	public UICustomFontLabel.Align align {
		get { return _align; }
		set { if (_align != value) { _align = value; hadChanged = true; } }
	}
	[SerializeField]
	private string _text=string.Empty;
	public string text {
		get { return _text; }
		set { if (_text != value) { _text = value; hadChanged = true; } }
	}
	[SerializeField]
	private int _depth;
	public int depth {
		get { return _depth; }
		set { if (_depth != value) { _depth = value; hadChanged = true; } }
	}
	[SerializeField]
	private float _superimpose;
	public float superimpose {
		get { return _superimpose; }
		set { if (_superimpose != value) { _superimpose = value; hadChanged = true; } }
	}
	#endregion
	private List<UISprite> spritePool;
	public int spritePoolCount { get { return spritePool.Count; } }

	public float width{ get; private set; }

	void OnEnable () {
		if (spritePool == null) {
			spritePool = new List<UISprite>();
			UISprite[] sprites = GetComponentsInChildren<UISprite> (true);
			if(sprites!=null)spritePool.AddRange (sprites);
			
			ChangeProperty ();
		}		
	}

	void Awake () {
	}

	void Start () {
	}

	void Update () {
		if (hadChanged) {
			ChangeProperty();
			hadChanged = false;
		}
	}

	void ChangeProperty(){
		PoolCheck ();
		CharacterCollect ();
		Positioning ();
	}

	void Cleanup(){
		UISprite[] sprites = GetComponentsInChildren<UISprite> (true);

		foreach (var sprite in sprites) {
			if(!spritePool.Contains(sprite)){
				NGUITools.Destroy(sprite.gameObject);
			}
		}
	}

	void CharacterCollect(){
		// Empty text skips assignment, because PoolCheck has already shrunk the pool to zero.
		if (text.Length <= 0)return;

		using (var enumerator = spritePool.GetEnumerator ()) {
			string spriteName = null;
			for (int index = 0; index < text.Length; index++) {
				spriteName = customFont.GetSpriteName (text [index]);
				// A character with no sprite name uses no pool sprite, so spare sprites remain,
				// and the loop below hides them.
				if (spriteName != null) {
					if (!enumerator.MoveNext ()) {
						Debug.LogError ("[UICustomFontLabel] SpritePool Length Error : " + gameObject.name);
					}
					enumerator.Current.atlas = activeAtlas;
					enumerator.Current.gameObject.SetActive (true);
					enumerator.Current.spriteName = spriteName;
					enumerator.Current.MakePixelPerfect ();
				} else {
					Debug.LogError ("[UICustomFontLabel] Not find Character:" + gameObject.name + string.Format (" char:{0}{1:x}", text [index], (byte)text [index]));
				}
			}

			while (enumerator.MoveNext ()) {
				enumerator.Current.gameObject.SetActive (false);
			}
		}
	}

	void Positioning(){
		float size = 0;
		int index = 0;

		foreach (UISprite sprite in spritePool) {
			if(sprite.gameObject.activeSelf){
				// Each character advances by its scaled width minus the overlap. When the overlap
				// is positive, each later character gets the next depth so it draws above the
				// previous one.
				size += sprite.transform.localScale.x - superimpose;
				sprite.depth = depth + index;
				if(superimpose>0.0f)index++;
			}
		}
		// Adding the overlap back once gives the full extent: three 20-wide characters with
		// superimpose 4 give 3×16+4 = 52.
		if (size > 0) {
			size += superimpose;
		}

		float posX = 0;

		// The row starts at -size/2, 0 or -size, so the origin sits at its centre, left edge or
		// right edge. Centring size 52 starts at -26.
		switch (align) {
		case Align.MiddleCenter:
		case Align.TopCenter:
		case Align.BottomCenter:
			posX = -(size/2);
			break;
		
		case Align.MiddleLeft:
		case Align.TopLeft:
		case Align.BottomLeft:
			posX = (0);
			break;
		
		case Align.MiddleRight:
		case Align.TopRight:
		case Align.BottomRight:
			posX = -(size);
			break;
		}

		// Vertical alignment changes only the pivot; y stays 0.
		UIWidget.Pivot pivot = UIWidget.Pivot.Center;
		switch (align) {
		case Align.MiddleCenter:
		case Align.MiddleLeft:
		case Align.MiddleRight:
			pivot = UIWidget.Pivot.Center;
			break;
			
		case Align.TopCenter:
		case Align.TopLeft:
		case Align.TopRight:
			pivot = UIWidget.Pivot.Top;
			break;
			
		case Align.BottomCenter:
		case Align.BottomLeft:
		case Align.BottomRight:
			pivot = UIWidget.Pivot.Bottom;
			break;
		}


		foreach (UISprite sprite in spritePool) {
			if(sprite.gameObject.activeSelf){
				// Each sprite is centred in its step: with posX -26 and step 16, the first lands
				// at -18 and the next at -2.
				sprite.transform.localPosition = new Vector3(posX + ((sprite.transform.localScale.x-superimpose))/2,0,0);
				posX += sprite.transform.localScale.x-superimpose;
				sprite.pivot = pivot;
			}
		}
		width = size;
	}
	
	void PoolCheck () {
		if (activeAtlas == null) Debug.LogError("UICustomFontLabel NotSetup Atlas");
		// The pool follows the text length, not the number of characters that have sprites. New
		// sprites use the font's default sprite, and surplus ones are destroyed from the end.
		if (text.Length > spritePool.Count) {
			int count = text.Length-spritePool.Count;
			for(int i=0;i<count;i++) {
				spritePool.Add(NGUITools.AddSprite (gameObject, activeAtlas, customFont.defaultSpriteName, int.MaxValue));
			}
		}
		else if (text.Length < spritePool.Count) {
			int count = spritePool.Count-text.Length;
			for(int i=0;i<count;i++) {
				UISprite target = spritePool[spritePool.Count-1];
				spritePool.Remove(target);
				NGUITools.Destroy(target.gameObject);
			}
		}
	}
}
