/*
 * Holds the scenario engine's static configuration. Initialize fills every property once: screen
 * size and image scale, data paths for the detected platform, the ordered layer list, text layout,
 * flick thresholds, selection prefabs, colors, shake targets and text-layer pairings. The steps
 * share state: text layout reads the width of the layer named "Text", so layers must exist first.
 * Names and keys defined here, such as DEFAULT_KEY and the layer names, are the lookup keys other
 * settings use. Nested classes hold the per-area values, and the enums pick the data source and
 * layer kind.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ScenarioEngine
{
    public class Setting
    {
        #region Constant
        //■■■■■■■■■■■■■■■■■■■■■■
        //   プロパティ(const)
        //■■■■■■■■■■■■■■■■■■■■■■


        #region Key

        //デフォルトカラーのキー
        public const string DEFAULT_KEY = "def";

        #endregion

        #endregion

        #region Property
        //■■■■■■■■■■■■■■■■■■■■■■
        //   プロパティ
        //■■■■■■■■■■■■■■■■■■■■■■

        /// <summary>
        /// シーンが初期化済みか
        /// </summary>
        /// <value>true あるいは false</value>
        public static bool isInitialized
        {
            // Set to true as the first step of Initialize. If a later step throws, it stays true
            // while other properties may still be null.
            get;
            private set;
        }


        /// <summary>
        /// 画面の横幅
        /// </summary>
        /// <value>width</value>
        public static int width
        {
            // Fixed at 640 by InitializeSize; it does not follow the device resolution.
            get;
            private set;
        }


        /// <summary>
        /// 画面の縦幅
        /// </summary>
        /// <value>height</value>
        public static int height
        {
            get;
            private set;
        }


        /// <summary>
        /// 画像の拡大率
        /// </summary>
        /// <value>imageScale</value>
        public static Vector2 imageScale
        {
            // Either 1,1 or a uniform down-scale, chosen by Aspect.isOverFULLHDbyWidth during
            // InitializeSize.
            get;
            private set;
        }


        /// <summary>
        /// 実行ファイルのデータが存在するディレクトリ
        /// </summary>
        /// <value>dataLocation</value>
        public static DataLocation location
        {
            // The only setting with a public setter that Initialize checks. Assigning a value
            // other than Auto before Initialize skips the platform detection in InitializePath.
            get;
            set;
        }


        /// <summary>
        /// Windows用の参照パス
        /// </summary>
        /// <value>windowPath</value>
        public static Path windowPath
        {
            // The four Path properties are rebuilt on every Initialize, so changes made through
            // their public setters are overwritten.
            get;
            set;
        }


        /// <summary>
        /// Phoneリソース用の参照パス
        /// </summary>
        /// <value>phoneResourcePath</value>
        public static Path phoneResourcePath
        {
            get;
            set;
        }


        /// <summary>
        /// Phoneダウンロード用の参照パス
        /// </summary>
        /// <value>phoneDownloadPath</value>
        public static Path phoneDownloadPath
        {
            get;
            set;
        }


        /// <summary>
        /// SDカード用の参照パス
        /// </summary> 
        /// <value>phoneSDPath</value>
        public static Path phoneSDPath
        {
            get;
            set;
        }


        /// <summary>
        /// 座標中央配置用Rect
        /// </summary>
        /// <value>rectForCentering</value>
        public static Rect rectForCentering
        {
            get;
            private set;
        }


        /// <summary>
        /// FPS
        /// </summary>
        /// <value>fps</value>
        public static int fps
        {
            get;
            private set;
        }


        /// <summary>
        /// テキストの設定
        /// </summary>
        /// <value>text</value>
        public static Text text
        {
            // Replaced whenever an InitializeTextSetting overload runs. The public overload can
            // therefore change the characters per line after Initialize.
            get;
            private set;
        }


        /// <summary>
        /// フリック設定
        /// </summary>
        /// <value>flick</value>
        public static Flick flick
        {
            get;
            private set;
        }


        /// <summary>
        /// バックログの長さ
        /// </summary>
        /// <value>historyLength</value>
        public static int historyLength
        {
            get;
            private set;
        }


        /// <summary>
        /// レイヤー設定
        /// </summary>
        /// <value>layer</value>
        public static List<Layer> layer
        {
            // Listed in insertion order, with z falling from -10 to -120. The comments mark the
            // more negative entries as the ones drawn further in front.
            get;
            private set;
        }


        /// <summary>
        /// 選択肢設定
        /// </summary>
        /// <value>selection</value>
        public static List<Selection> selection
        {
            get;
            private set;
        }


        /// <summary>
        /// 色設定
        /// </summary>
        /// <value>color</value>
        public static Dictionary<string, Color> color
        {
            // Keyed by color name. Only DEFAULT_KEY is added here.
            get;
            private set;
        }


        /// <summary>
        /// シェイクを適用するレイヤーの名前
        /// </summary>
        /// <value>shakeLayerName</value>
        public static List<string> shakeLayerName
        {
            get;
            private set;
        }


        /// <summary>
        /// テキストレイヤー設定
        /// </summary>
        /// <value>textSet</value>
        public static Dictionary<string, TextSet> textSet
        {
            get;
            private set;
        }

        #endregion


        #region Method
        //■■■■■■■■■■■■■■■■■■■■■■
        //   メソッド
        //■■■■■■■■■■■■■■■■■■■■■■

        static Setting()
        {
            // Runs before any member is used, so an unset location means automatic detection.
            location = DataLocation.Auto;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public static void Initialize()
        {
            isInitialized = true;

            // The order matters. InitializeLayer must come before InitializeTextSetting, which
            // searches layer for "Text"; otherwise the foreach would hit a null list.
            InitializeSize();
            InitializePath();
            InitializeLayer();
            InitializeTextSetting();
            InitializeFlick();
            InitializeSelection();
            InitializeColor();
            InitializeEffect();
            // InitializeTextSet only stores layer names, so it does not depend on the layer list
            // having been built.
            InitializeTextSet();

            // These three are set after the sub-initializers and do not depend on them.
            historyLength = 80;
            fps = 30;
            // A 640 by 856 area, the same width as the logical screen but shorter than its 960
            // height.
            rectForCentering = new Rect(0.0f, 0.0f, 640, 856);
        }

        //
        //各初期化
        //

        private static void InitializeSize()
        {
            width = 640;
            height = 960;

            // The same check picks the image folder in InitializePath, so scale and asset set stay
            // in step.
            if (Aspect.isOverFULLHDbyWidth())
            {
                float scale = 0.5925926f;
                imageScale = new Vector2(scale, scale);
            }
            else
            {
                imageScale = new Vector2(1.0f, 1.0f);
            }
        }


        /// <summary>
        /// Auto is resolved here only once: the chosen value replaces Auto, so later Initialize
        /// calls keep it. Each Path starts from the constructor's empty strings, and the
        /// initializers fill in only the folders and files used for that storage kind.
        /// </summary>
        private static void InitializePath()
        {
            if(location == DataLocation.Auto)
            {
                // Desktop players and editors use local files. iPhone and Android use downloaded
                // data. Any other platform falls back to local files.
                switch(Application.platform)
                {
                    case RuntimePlatform.WindowsPlayer:
                    case RuntimePlatform.WindowsEditor:
                    case RuntimePlatform.OSXPlayer:
                    case RuntimePlatform.OSXEditor:
                    {
                        location = DataLocation.WindowsLocal;
                        break;
                    }
                    case RuntimePlatform.IPhonePlayer:
                    case RuntimePlatform.Android:
                    {
                        location = DataLocation.PhoneDownload;
                        break;
                    }

                    default:
                    {
                        location = DataLocation.WindowsLocal;
                        break;
                    }
                }
            }

            //WindowsPath
            windowPath = new Path()
            {
                pathList = "AdventureDataPath.txt",
                scriptDir = string.Empty,
                imageDir = string.Empty,
                soundDir = "Sound/",
                firstScriptFilename = string.Empty,
                defineFilename = string.Empty,
                topScriptFilename = string.Empty,
            };

            //PhoneResourcePath
            phoneResourcePath = new Path()
            {
                scriptDir = "ScenarioResources/Scenario/",
                imageDir = (Aspect.isOverFULLHDbyWidth() ?
                    "ScenarioResources/Image_Large/" : "ScenarioResources/Image_Base/"),
                soundDir = "Sound/",
                firstScriptFilename = "cp1/cp1-101.txt",
                defineFilename = "ScenarioResources/ScriptUtility/define.txt",
                topScriptFilename = "ScenarioResources/ScriptUtility/top.txt",
            };

            //PhoneDownloadPath
            phoneDownloadPath = new Path()
            {
                scriptDir = "Scenario/",
                imageDir = "Image/",
                soundDir = "Sound/",
                firstScriptFilename = "cp1/cp1-101.txt",
                defineFilename = "ScriptUtility/define.txt",
                topScriptFilename = "ScriptUtility/top.txt",
            };

            //PhoneSDPath
            phoneSDPath = new Path()
            {
                scriptDir = string.Empty,
                imageDir = string.Empty,
                soundDir = "Sound/",
                firstScriptFilename = string.Empty,
                defineFilename = string.Empty,
                topScriptFilename = string.Empty,
            };
        }
        

        /// <summary>
        /// A new list is created each time, so repeated Initialize calls do not add duplicate
        /// layers.
        /// </summary>
        private static void InitializeLayer()
        {
            layer = new List<Layer>();

            //全画面背景
            Layer l1 = new Layer("BackGround", LayerType.Texture, 0, 0, -10)
            {
            };
            // Other settings find layers by these name strings: "BackGround" for shake, "Text" for
            // text width, and "Text", "InnerText", "SynopsisText" and "Name" in textSet. Renaming
            // a layer here breaks those lookups.
            layer.Add(l1);

            //立ち絵
            Layer l2 = new Layer("Chara", LayerType.Texture, 480, -487, -20)
            {
            };
            layer.Add(l2);

            //テキストウィンドウ背景
            Layer l3 = new Layer("TextBack", LayerType.Texture, 0, 0, -30)
            {
            };
            layer.Add(l3);

            //フェードイン
            Layer l4 = new Layer("FadeIn", LayerType.Normal, 0, 0, -50)
            {
            };
            layer.Add(l4);

            //フェードイン＿初回
            Layer l8 = new Layer("FadeInFirst", LayerType.Normal, 0, 0, -55)
            {
            };
            layer.Add(l8);

            //フェードアウト
            Layer l5 = new Layer("FadeOut", LayerType.Normal, 0, 0, -60)
            {
            };
            layer.Add(l5);

            //エフェクト
            Layer l7 = new Layer("Effect", LayerType.Normal, 0, 0, -70)
            {
            };
            layer.Add(l7);

            //手前レイヤー
            Layer l6 = new Layer("FrontCover", LayerType.Texture, 0, 0, -100)
            {
            };
            layer.Add(l6);

            //一番手前に重ねるレイヤー
            //UIメニューに使用する
            Layer l10 = new Layer("FrontAdd", LayerType.Texture, 0, 0, -110)
            {
            };
            layer.Add(l10);

            //キャラクター名用のテキストレイヤー
            Layer l11 = new Layer("Name", LayerType.Text, 50, -95, -120)
            {
                width = 532,
                height = 30,
            };
            // The object initializer runs after the constructor, which replaces the constructor's
            // default width and height of 0.
            layer.Add(l11);
            
            //ユーザー入力テキスト用のテキストレイヤー
            Layer l9 = new Layer("Text", LayerType.Text, 69, -163, -120)
            {
                width = 502,
                height = 258,
            };
            // This width of 502 is what InitializeTextSetting divides by the characters per line.
            layer.Add(l9);

            //心情アイコン付ユーザー入力テキスト用のテキストレイヤー
            Layer l12 = new Layer("InnerText", LayerType.Text, 135, -200, -120)
            {
                width = 380,
                height = 560,
            };
            layer.Add(l12);

            //回想用ユーザー入力テキスト用のテキストレイヤー
            Layer l13 = new Layer("SynopsisText", LayerType.Text, 150, -200, -120)
            {
                width = 330,
                height = 560,
            };
            layer.Add(l13);

            //テキストカーソル用レイヤー
            Layer l14 = new Layer("LineCursor", LayerType.LineCursor, 54, -163, -120)
            {
                cursorPrefabName = "Prefabs/Display/LineCursor",
            };
            // Cursor layers get no size. They name a prefab path to load instead.
            layer.Add(l14);


            //ページ送りカーソル用レイヤー
            Layer l15 = new Layer("PageCursor", LayerType.PageCursor, 550, -410, -120)
            {
                cursorPrefabName = "Prefabs/Display/PageCursor",
            };
            layer.Add(l15);
        }


        /// <summary>
        /// テキスト幅設定を初期化(line数のみ指定)
        /// </summary>
        /// <param name="line">一行あたりの文字数</param>
        public static void InitializeTextSetting(int line)
        {
            // Clamps line to 15..25, so 40 becomes 25 and 3 becomes 15.
            if (line < Text.MIN_LINE)
            {
                line = Text.MIN_LINE;
            }

            if (line > Text.MAX_LINE)
            {
                line = Text.MAX_LINE;
            }

            // The 0.001 nudge stops CeilToInt from landing on an exact integer. For line=20:
            // per≈0.4999, diff=ceil(10*0.4999)=5, size=25.
            float per = (line - Text.MIN_LINE - 0.001f) / (Text.MAX_LINE - Text.MIN_LINE);
            // Size shrinks as line grows. At the ends, line=15 gives per≈-0.0001,
            // diff=ceil(-0.001)=0 and size 30; line=25 gives per=0.9999, diff=10 and size 20;
            // line=16 gives diff=ceil(0.999)=1 and size 29.
            int diff = Mathf.CeilToInt((Text.MIN_LINE_SIZE - Text.MAX_LINE_SIZE) * per);
            InitializeTextSetting(line, Text.MIN_LINE_SIZE - diff);
        }

        /// <summary>
        /// テキスト幅設定を初期化
        /// </summary>
        /// <param name="line">一行あたりの文字数</param>
        /// <param name="size">文字のサイズ（高さピクセル単位）</param>
        private static void InitializeTextSetting(int line, int size)
        {
            // If no layer is named "Text", layerWidth stays 0 and every cell width becomes 0.
            int layerWidth = 0;
            foreach (Layer l in layer)
            {
                if (l.name.Equals("Text"))
                {
                    layerWidth = l.width;
                    break;
                }
            }

            // Both operands are int, so the quotient is cut before it becomes a float. 502/15
            // gives 33, not 33.47, and 502/20 gives 25.
            float cellWidth = layerWidth / line;
            // The height factor (line+15)/30 is 1.0 at 15 characters and about 1.333 at 25. So
            // line=15 gives 33×1.1×1.0=36.3, and line=25 gives 20×1.1×1.333≈29.3.
            float cellHeight = cellWidth * (Text.WIDTH_TO_HEIGHT * ((line + 15) / 30.0f));
            // The character lists in the initializer replace the defaults the Text constructor
            // set, and ReserveCount is set only here. Interval is fixed at 0.04.
            text = new Text(size, cellWidth, cellHeight, 0.04f, line)
            {
                ReserveCount = 105,
                notPermittedAtStartCharacters = ",)]｝、〕〉》」』】〙〗〟’”｠»ゝゞァィゥェォッャュョヵヶぁぃぅぇぉっゃゅょゕゖ　" +
                    "‐゠–〜～" + "?!‼⁇⁈⁉・:;/。.",
                notPermittedAtEndCharacters = "([｛〔〈《「『【〘〖〝‘“｟«"
            };
        }


        /// <summary>
        /// テキスト幅設定を初期化
        /// </summary>
        private static void InitializeTextSetting()
        {
            int line = Text.MIN_LINE;
            int size = Text.MIN_LINE_SIZE;

            // Screen.dpi is 0 when the platform cannot report it. In that case the defaults of 15
            // characters and size 30 are used.
            float dpi = Screen.dpi;
            if (dpi > 0)
            {
                // Converts the pixel width to a physical width in inches, using the current
                // resolution.
                float width = Screen.currentResolution.width / dpi;

                // Screens at least 5.81 inches wide get 25 characters at size 20. Screens at most
                // 1.96 inches wide get 15 at size 30. Widths in between are interpolated.
                if (width >= Text.IPAD_WIDTH_INCH)
                {
                    //最大縦表示サイズ
                    line = Text.MAX_LINE;
                    size = Text.MAX_LINE_SIZE;
                }
                else if (width <= Text.IPHONE_WIDTH_INCH)
                {
                    //iPhone4Sまで
                    line = Text.MIN_LINE;
                    size = Text.MIN_LINE_SIZE;
                }
                else
                {
                    // per runs from 0 to 1 across the range. For example, 3.885 inches gives
                    // per=(3.885-1.96)/3.85=0.5.
                    float per = (width - Text.IPHONE_WIDTH_INCH) / (Text.IPAD_WIDTH_INCH - Text.IPHONE_WIDTH_INCH);
                    int diff = Mathf.FloorToInt((Text.MAX_LINE - Text.MIN_LINE) * per);
                    line = Text.MIN_LINE + diff;

                    int diffSize = Mathf.CeilToInt((Text.MIN_LINE_SIZE - Text.MAX_LINE_SIZE) * per);
                    size = Text.MIN_LINE_SIZE - diffSize;
                }
            }
            
            // The private overload receives the values as they are, without the clamping done by
            // the public overload. The computed values always fall within 15..25 and 20..30.
            InitializeTextSetting(line, size);
        }


        private static void InitializeFlick()
        {
            // Passes 1.0 as time and 120.0 as distance.
            flick = new Flick(1.0f, 120.0f);
        }


        private static void InitializeSelection()
        {
            selection = new List<Selection>();

            //デフォルトの選択肢
            selection.Add(new Selection(DEFAULT_KEY, "Prefabs/Display/OneColumnSelection", 1));
            // Each entry maps a selection name to a prefab path and a column count. DEFAULT_KEY is
            // the entry used when no name is given.
            selection.Add(new Selection("next", "Prefabs/Display/OneColumnSelection2", 1));
            selection.Add(new Selection("none", "Prefabs/Display/OneColumnSelection3", 1));
            selection.Add(new Selection("check", "Prefabs/Display/OneColumnSelection4", 1));
        }


        private static void InitializeColor()
        {
            color = new Dictionary<string, Color>();
            // The default color is opaque white (all channels 1).
            color.Add(DEFAULT_KEY, new Color(1f, 1f, 1f, 1f));
        }


        private static void InitializeEffect()
        {
            shakeLayerName = new List<string>();
            // Only the background layer is listed as a target for shaking.
            shakeLayerName.Add("BackGround");
        }


        private static void InitializeTextSet()
        {
            textSet = new Dictionary<string, TextSet>();
            // Each key pairs a text layer with the "Name" layer. Both names must match entries in
            // InitializeLayer.
            textSet.Add(DEFAULT_KEY, new TextSet("Text", "Name"));
            textSet.Add("inner", new TextSet("InnerText", "Name"));
            textSet.Add("synopsis", new TextSet("SynopsisText", "Name"));
        }
        #endregion


        #region Class
        //■■■■■■■■■■■■■■■■■■■■■■
        //   クラス
        //■■■■■■■■■■■■■■■■■■■■■■
        /// <summary>
        /// レイヤー情報を格納するクラス
        /// </summary>
        public class Layer
        {
            /// <summary>
            /// Holds position, z and an optional size or cursor prefab. Width and height are used
            /// by Text layers.
            /// </summary>
            public string name;
            public LayerType type;
            public float x;
            public float y;
            public float z;
            public bool isActive;
            public int width;
            public int height;
            public string image;
            public string cursorPrefabName;

            /// <summary>
            /// Every layer starts active, with zero size and empty image and prefab strings rather
            /// than null. Callers override these through object initializers.
            /// </summary>
            public Layer(string name, LayerType type, float x, float y, float z)
            {
                this.name = name;
                this.type = type;
                this.x = x;
                this.y = y;
                this.z = z;
                this.isActive = true;
                this.width = 0;
                this.height = 0;
                this.image = string.Empty;
                this.cursorPrefabName = string.Empty;
            }
        }


        /// <summary>
        /// Text表示に使用する設定を格納するクラス
        /// </summary>
        public class Text
        {
            /// <summary>
            /// The two ends of text scaling. MIN_LINE pairs with MIN_LINE_SIZE (15 characters at
            /// size 30), and MAX_LINE pairs with MAX_LINE_SIZE (25 at size 20), so size falls as
            /// line rises.
            /// </summary>
            public const int MIN_LINE = 15;
            public const int MAX_LINE = 25;
            public const int MIN_LINE_SIZE = 30;
            public const int MAX_LINE_SIZE = 20;
            public const float IPHONE_WIDTH_INCH = 1.96f; //iPhoneの画面横サイズ（インチ）
            public const float IPAD_WIDTH_INCH = 5.81f; //iPadの画面横サイズ（インチ）
            public const float WIDTH_TO_HEIGHT = 1.1f;
            public const float MIN_INTERVAL = 0f;
            public const float MAX_INTERVAL = 0.1f;

            public int size; //大きさ（カスタム描画から引っ張ってくる）
            public float cellWidth; //文字1つあたりの幅（横幅/一行の文字数で求める）
            public float cellHeight; //文字1つあたりの高さ
            public float interval; //文字同士の幅（0～1の範囲で）
            public int numOfLine; //一行あたりの文字数

            /// <summary>
            /// Not set by the constructor, so it is 0 unless an initializer assigns it.
            /// </summary>
            public int ReserveCount; //描画しながら同時に読み込む文字数

            public string prohivitionCharacters; //禁止文字

            public string alphanumeric; //半角アルファベット

            public bool isAlphanumericHalf; //半角アルファベットはセルの半分の幅でレンダリングするか

            public string notPermittedAtStartCharacters; //行頭禁則文字

            public string notPermittedAtEndCharacters; //行末禁則文字
            
            /// <summary>
            /// Fills in the default character lists. An object initializer at the call site runs
            /// afterwards and can replace them.
            /// </summary>
            public Text(int size, float cellWidth, float cellHeight, float interval, int numOfLine)
            {
                this.size = size;
                this.cellWidth = cellWidth;
                this.cellHeight = cellHeight;
                this.interval = interval;
                this.numOfLine = numOfLine;
                this.prohivitionCharacters = string.Empty;
                this.notPermittedAtStartCharacters = ",)]｝、〕〉》」』】〙〗〟’”｠»" + "ゝゞーァィゥェ" +
                    "ォッャュョヵヶぁぃぅぇぉっゃゅょゕゖ　‐゠–〜～?!‼⁇⁈⁉・:;/。.";
                this.notPermittedAtEndCharacters = "([｛〔〈《「『【〘〖〝‘“｟«";
                this.alphanumeric = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456" +
                    "789!?\"#$%&()[]{}<>=+-*/,.:;@'\\^_`|~ ";
                this.isAlphanumericHalf = true;
            }


            /// <summary>
            /// Lists only the numeric layout fields. The character lists are left out.
            /// </summary>
            public override string ToString()
            {
                string s = "size:" + size + "\n";
                s += "cellWidth:" + cellWidth + "\n";
                s += "cellHeight:" + cellHeight + "\n";
                s += "interval:" + interval + "\n";
                s += "numOfLine:" + numOfLine + "\n";
                s += "ReserveCount:" + ReserveCount + "\n";
                return s;
            }
        }


        /// <summary>
        /// フリック設定
        /// </summary>
        public class Flick
        {
            /// <summary>
            /// Plain holder for the two values InitializeFlick passes in.
            /// </summary>
            public float time;
            public float distance;

            public Flick(float time, float distance)
            {
                this.time = time;
                this.distance = distance;
            }
        }


        /// <summary>
        /// 選択肢設定
        /// </summary>
        public class Selection
        {
            /// <summary>
            /// name is the lookup key matched against DEFAULT_KEY and the other selection names.
            /// </summary>
            public string name;
            public string prefabName;
            public int numOfColumn;

            public Selection(string name, string prefabName, int numOfColumn)
            {
                this.name = name;
                this.prefabName = prefabName;
                this.numOfColumn = numOfColumn;
            }
        }


        /// <summary>
        /// 参照パスを格納するクラス
        /// </summary>
        public class Path
        {
            public string pathList;
            public string scriptDir;
            public string imageDir;
            public string soundDir;
            public string firstScriptFilename;
            public string defineFilename;
            public string topScriptFilename;

            /// <summary>
            /// All strings start empty rather than null, so fields an initializer leaves out can be
            /// concatenated or tested without a null check.
            /// </summary>
            public Path(bool a = false)
            {
                pathList = string.Empty;
                scriptDir = string.Empty;
                imageDir = string.Empty;
                soundDir = string.Empty;
                firstScriptFilename = string.Empty;
                defineFilename = string.Empty;
                topScriptFilename = string.Empty;
            }
        }


        /// <summary>
        /// Textとつくレイヤーに、表示時に使用する記憶設定を格納するクラス
        /// </summary>
        public class TextSet
        {
            /// <summary>
            /// Read-only outside the class. The pairing is fixed once the object is constructed.
            /// </summary>
            public string textLayer { get; private set; }
            public string nameLayer { get; private set; }

            public TextSet(string textLayer, string nameLayer)
            {
                this.textLayer = textLayer;
                this.nameLayer = nameLayer;
            }
        }

        #endregion


        #region Enumerator
        //■■■■■■■■■■■■■■■■■■■■■■
        //   列挙型
        //■■■■■■■■■■■■■■■■■■■■■■

        public enum DataLocation
        {
            WindowsLocal, //ローカルエディタ
            PhoneResource, //iPhone内部リソース
            PhoneSD, //iPhone SD
            PhoneDownload, //iPhone ローカルリソースへのダウンロード
            /// <summary>
            /// Only a request for detection. InitializePath replaces it with a concrete location
            /// before any path is used.
            /// </summary>
            Auto,
        }


        public enum LayerType
        {
            /// <summary>
            /// Selects how a layer is built: Texture and Text layers are sized or drawn, and the
            /// two cursor kinds load the prefab named in cursorPrefabName.
            /// </summary>
            Normal,
            Texture,
            Text,
            LineCursor,
            PageCursor,
        }
        #endregion
    }
}
