/*
 * Renders one glyph per pooled object built from a prefab with label, background and underline
 * child layers. Create reuses an instance from the unused pool or instantiates one, records it as
 * used, then Initialize sizes and places the label and both sprites for the given cell. Release
 * resets the visuals and moves the instance back to the unused pool, parked under an off-screen
 * pool layer. Reserve pre-fills the pool up to a total count, and Terminate empties both lists and
 * destroys the pool layer. A separate single off-screen "fontmap" label holds a string of
 * characters set by CreateFontmap.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace ScenarioEngine
{
    public class Character : Layer {
        const string CHARACTER_PREFAB = "Prefabs/Display/Character";
        const string CHARACTERFONT_PREFAB = "Fonts/NewCezanneProM/font";

        public const int DEFAULT_UNDERLINE_WIDTH = 2;
        /// <summary>
        /// Alpha is 0, so the background and underline stay invisible even while their layers are
        /// active.
        /// </summary>
        public static readonly Color DEFAULT_BACKGROUND = new Color(1f, 1f, 1f, 0f);
        public static readonly Color DEFAULT_UNDERLINE = new Color(1f, 1f, 1f, 0f);

        /// <summary>
        /// Create moves an instance from unusedPool to usedPool, and Release moves it back.
        /// </summary>
        static LinkedList<Character> usedPool = new LinkedList<Character>();
        static LinkedList<Character> unusedPool = new LinkedList<Character>();
        /// <summary>
        /// Parent for released characters, placed at y = -2000 so they sit outside the visible
        /// area.
        /// </summary>
        static Layer poolOfCharacter = null;


        public static UIFont FontImage = null;

        /// <summary>
        /// Single shared instance. It is cleared through the delegate from
        /// GetScenarioEngineDestroyDelegate.
        /// </summary>
        static Character fontmap = null;


        public Font font;

        public static string alphanumeric { get; set; }
        public static bool isAlphanumericHalf { get; set; }


        /// <summary>
        /// Setting a longer string only logs an error and still assigns it; Initialize throws
        /// instead.
        /// </summary>
        public string chara {
            get { return uiLabel.text; }
            set {
                if(value.Length > 1) {
                    Debugger.Error("chara length is must 1");
                }
                uiLabel.text = value;
            }
        }
        public int size { get; private set; }
        public float cellWidth { get; private set; }
        public float cellHeight { get; private set; }
        public bool isBold { get; private set; }
        public Color color {
            get { return uiLabel.color; }
            set {
                uiLabel.color = value;
            }
        }
        /// <summary>
        /// A null label counts as released: reads give 0 and writes are ignored.
        /// </summary>
        public float alpha {
             get {
                if(uiLabel != null)
                    return uiLabel.alpha;
                else
                    return 0; // character is released
            }
            set {
                if(uiLabel == null)
                    return;
                uiLabel.alpha = value;
            }
        }
        /// <summary>
        /// Keeps the glyph above the underline and the underline above the background: depth 10
        /// puts the underline at 9 and the background at 8.
        /// </summary>
        public int depth {
            get { return uiLabel.depth; }
            set {
                uiLabel.depth = value;
                underlineSprite.depth = value - 1;
                backgroundSprite.depth = value - 2;
            }
        }
        /// <summary>
        /// Setting a color also activates its layer, which Release relies on deactivating
        /// afterwards.
        /// </summary>
        public Color background {
            get { return backgroundSprite.color; }
            set {
                backgroundLayer.Activate();
                backgroundSprite.color = value;
            }
        }
        public Color underline {
            get { return underlineSprite.color; }
            set {
                underlineLayer.Activate();
                underlineSprite.color = value;
            }
        }
        /// <summary>
        /// Moves the layer by half the height change: going from 2 to 6 gives diff 4 and raises y
        /// by 2.
        /// </summary>
        public int underlineWidth {
            get { return underlineSprite.height; }
            set {
                underlineLayer.Activate();
                var diff = value - underlineSprite.height;
                underlineSprite.height = value;
                underlineLayer.y += (diff / 2f);
            }
        }


        public UILabel uiLabel { get; private set; }
        public UISprite backgroundSprite { get; private set; }
        public UISprite underlineSprite { get; private set; }


        /// <summary>
        /// Assigned in the prefab. Awake reads the label and sprite components from these layers.
        /// </summary>
        [SerializeField]
        Layer labelLayer;
        [SerializeField]
        Layer backgroundLayer;
        [SerializeField]
        Layer underlineLayer;


        static void FontmapDestroy() {
            fontmap = null;
        }

        public static ScenarioEngine.OnDestroyDelegate GetScenarioEngineDestroyDelegate() {
            return Character.FontmapDestroy;
        }

        /// <summary>
        /// Creates the fontmap only on the first call, under an off-screen "FontMap" layer. If
        /// there is no root layer, it returns before setting the size or text.
        /// </summary>
        public static void CreateFontmap(int fontsize, string characters) {
            if(fontmap == null) {
                fontmap = _Create();
                var root = LayerManager.GetRootLayer();
                if(root == null)
                    return;
                var map = CreateLayer<Layer>("FontMap");
                root.AddChild(map);
                map.y = -2000;
                map.AddChild(fontmap);
            }

            fontmap.uiLabel.pivot = UIWidget.Pivot.TopLeft;
            fontmap.uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
            fontmap.size = (fontsize);
            fontmap.uiLabel.fontSize = fontsize;
            fontmap.uiLabel.text = characters;
        }

        /// <summary>
        /// Treats num as a target total, not an increment. With 10 existing, Reserve(25) creates 15
        /// and Reserve(5) creates none. Each new instance passes through Release, which puts it in
        /// the unused pool under the pool layer.
        /// </summary>
        public static void Reserve(int num) {
            num -= (usedPool.Count + unusedPool.Count);
            if(num < 0)
                return;
            var root = LayerManager.GetRootLayer();
            if(root == null)
                return;
            if(poolOfCharacter == null) {
                poolOfCharacter = CreateLayer<Layer>("PoolOfCharacter");
                root.AddChild(poolOfCharacter);
                poolOfCharacter.y = -2000;
            }
            for(int i = 0; i < num; ++i) {
                var character = _Create();
                character.Release();
            }
        }
        /// <summary>
        /// Takes the oldest unused instance when one exists, otherwise instantiates the prefab.
        /// Either way it ends up at the end of usedPool.
        /// </summary>
        public static Character Create(string chara, int size, float cellWidth, float cellHeight, bool isBold, Color color) {
            Character character = null;
            if(unusedPool.Count > 0) {
                character = unusedPool.First.Value;
                unusedPool.RemoveFirst();
            }
            if(character == null) {
                character = _Create();
            }
            usedPool.AddLast(character);

            character.Initialize(chara, size, cellWidth, cellHeight, isBold, color);

            return character;
        }
        public void LabelActivate() {
            labelLayer.Activate();
        }
        public void MarkAsChanged() {
            uiLabel.MarkAsChanged();
            backgroundSprite.MarkAsChanged();
            underlineSprite.MarkAsChanged();
        }
        /// <summary>
        /// Clears both lists. Destroying the pool layer also destroys the characters parked under
        /// it.
        /// </summary>
        public static void Terminate() {
            usedPool.Clear();
            unusedPool.Clear();
            if(poolOfCharacter != null) {
                UnityEngine.Object.Destroy(poolOfCharacter.gameObject);
                poolOfCharacter = null;
            }
        }
        /// <summary>
        /// The background and underline setters activate their layers, so both are deactivated only
        /// after the defaults are applied.
        /// </summary>
        public virtual void Release() {
            const float init = 0;
            z = x = y = init;
            depth = 0;
            underlineWidth = DEFAULT_UNDERLINE_WIDTH;
            background = DEFAULT_BACKGROUND;
            underline = DEFAULT_UNDERLINE;
            backgroundLayer.Deactivate();
            underlineLayer.Deactivate();

            usedPool.Remove(this);
            unusedPool.AddLast(this);
            if(poolOfCharacter != null)
                poolOfCharacter.AddChild(this);
        }
        public void StartAnimation() {
            
        }
        public void StopAnimation() {

        }


        /// <summary>
        /// Caches the components, so the properties that touch them depend on Awake having run.
        /// </summary>
        void Awake() {
            uiLabel = labelLayer.GetComponent<UILabel>();
            backgroundSprite = backgroundLayer.GetComponent<UISprite>();
            underlineSprite = underlineLayer.GetComponent<UISprite>();
        }
        static Character _Create() {
            return ObnedorTools.CreateFromResourcePrefab<Character>(CHARACTER_PREFAB);
        }
        /// <summary>
        /// Throws unless chara is exactly one character. With isAlphanumericHalf set and the
        /// character in alphanumeric, the cell width is halved, for example 40 to 20.
        /// </summary>
        void Initialize(string chara, int size, float cellWidth, float cellHeight, bool isBold, Color color) {
            if(chara.Length != 1) {
                throw new ScenarioEngineException("chara length is must 1");
            }

            if(isAlphanumericHalf && alphanumeric.Contains(chara)) {
                cellWidth /= 2;
            }

            // align character for baseline
            {
                uiLabel.fontSize = size;
                if(isBold) {
                    uiLabel.fontStyle = FontStyle.Bold;
                } else {
                    uiLabel.fontStyle = FontStyle.Normal;
                }
                uiLabel.text = chara;

                // Trace for size 21: maxHeight 21, maxWidth = 55*21/42 = 27 (integer division). x
                // = 27-21-2-4 = 0, then +10 gives 10. With cellWidth 30 and printedSize.x 42,
                // printedWidth is 21, y = 4.5-6 = -1.5, then -13 gives -14.5.
                const int PrintMaxedHeight10 = 55;
                const int PrintMaxedWidth10 = 42;

                int maxHeight = size;
                int maxWidth = PrintMaxedHeight10 * size / PrintMaxedWidth10;

                int printedWidth = (int)uiLabel.printedSize.x * size / PrintMaxedWidth10;

                uiLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
                uiLabel.height = maxWidth;
                uiLabel.width = maxHeight;

                labelLayer.y = (cellWidth - printedWidth) / 2 - 6.0f;
                labelLayer.x = maxWidth - maxHeight - maxWidth / 10 - 4;

                // adjust to center
                labelLayer.x += maxHeight / 2;
                labelLayer.y -= maxWidth / 2;
            }

            // The background covers the whole cell and sits 3 units above the label's y.
            backgroundSprite.width = (int)cellWidth;
            backgroundSprite.height = (int)cellHeight;
            backgroundLayer.x = labelLayer.x;
            backgroundLayer.y = labelLayer.y + 3f;

            underlineSprite.width = (int)cellWidth;
            underlineSprite.height = DEFAULT_UNDERLINE_WIDTH;
            underlineLayer.x = labelLayer.x;
            underlineLayer.y = labelLayer.y - cellHeight / 2 - 2 + 2;

            // Stores the metrics after layout. Activate is called last, so the character shows
            // only once it is placed.
            this.chara = chara;
            this.size = size;
            this.cellWidth = cellWidth;
            this.cellHeight = cellHeight;
            this.isBold = isBold;
            this.color = color;

            Activate();
        }
    } // class
} // namespace
