/*
 * Keeps the engine's layer tree: a root Layer, a name-keyed dictionary of registered layers, and
 * the current text, name, line-cursor and page-cursor layers. Initialize clears the root and
 * builds one layer per Setting.layer entry, registering each under its name. Other calls look
 * layers up, add a new layer in front of all others by z, remove layers, or switch the current
 * text and name layers. A lower z means nearer the front, so new front layers get ever more
 * negative z. All state lives on the singleton instance, so Initialize must run before any other
 * method.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ScenarioEngine
{
    public class LayerManager : Singleton<LayerManager>
    {
        //
        // 内部 Prefab 名
        //
        private const string LAYER_PREFAB = "Prefabs/Display/Layer";
        private const string TEXT_LAYER_PREFAB = "Prefabs/Display/TextLayer";
        /// <summary>
        /// Text-type layers from Setting are built from this continuous text prefab.
        /// </summary>
        private const string CONTINUOUS_TEXT_LAYER_PREFAB = "Prefabs/Display/ContinuousTextLayer";
        private const string CURSOR_LAYER_PREFAB = "Prefabs/Display/CursorLayer";

        /// <summary>
        /// 現在あるレイヤーよりも前面にレイヤーを配置するためのデフォルト値。
        /// レイヤーデータの z（再上位が 0 で値が大きくなるほど背景側）から、この値が加産されます。
        /// </summary>
        private const float DEFAULT_LAYER_Z_DIFFERENCT = 10f;

        /// <summary>
        /// ルートとなるレイヤー
        /// </summary>
        private Layer rootLayer;

        /// <summary>
        /// 現在有効なテキストレイヤー
        /// </summary>
        private TextLayer textLayer;

        /// <summary>
        /// 現在有効な名前レイヤー
        /// </summary>
        private TextLayer nameLayer;

        /// <summary>
        /// 現在有効なラインカーソルレイヤー
        /// </summary>
        private CursorLayer lineCursorLayer;

        /// <summary>
        /// 現在有効なページカーソルレイヤー
        /// </summary>
        private CursorLayer pageCursorLayer;

        /// <summary>
        /// 作成されたレイヤーの参照集
        /// </summary>
        #pragma warning disable 0219
        private Dictionary<string, Layer> layers;
        #pragma warning restore 0219

        /// <summary>
        /// 番号。レイヤーの名前を決める時に使います。
        /// </summary>
        private int counter;

        /// <summary>
        /// Initializerの呼び出し順序の問題で、別途初期化
        /// </summary>
        /// <param name="root"></param>
        public static void Initialize(Layer root)
        {
            // Clearing the root's children and the dictionary first lets Initialize run again
            // without keeping layers from an earlier run.
            instance.rootLayer = root;
            instance.rootLayer.RemoveAllChildren();
            instance.layers = new Dictionary<string, Layer>();
            instance.textLayer = null;
            instance.lineCursorLayer = null;
            instance.pageCursorLayer = null;

            // Layers are created and added to the root in Setting.layer order.
            var layerInfo = Setting.layer;
            Layer layer = null;
            foreach (var info in layerInfo)
            {
                switch (info.type)
                {
                    case Setting.LayerType.Normal:
                        // Normal layers are plain Layer prefab instances.
                        layer = ObnedorTools.CreateFromResourcePrefab<Layer>(LAYER_PREFAB);
                        break;

                    case Setting.LayerType.Text:

                        ContinuousTextLayer continuousTextLayer = ObnedorTools.CreateFromResourcePrefab<ContinuousTextLayer>(CONTINUOUS_TEXT_LAYER_PREFAB);
                        continuousTextLayer.Initialize(info.width, info.height);

                        // Only the first text layer in the settings becomes the current text
                        // layer; later ones are just registered.
                        if (instance.textLayer == null)
                        {
                            instance.textLayer = continuousTextLayer;
                        }
                        layer = continuousTextLayer;
                        break;

                    case Setting.LayerType.Texture:
                        layer = ObnedorTools.CreateFromResourcePrefab<Layer>(LAYER_PREFAB);

                        // The widget is added with depth int.MaxValue and given its real depth
                        // below.
                        UITexture texture2D = NGUITools.AddWidget<UITexture>(layer.gameObject, int.MaxValue);

                        var uitexture = texture2D.GetComponent<UITexture>();
                        // The TopLeft pivot makes the local position (0, 0, 0) set below the
                        // texture's top-left corner at the layer origin. The depth is the negated
                        // z, so z 20 gives depth -20, and layers nearer the front draw above.
                        uitexture.pivot = UIWidget.Pivot.TopLeft;
                        // 全部画像を描画する前面にしたい
                        uitexture.depth = -(int)info.z;
                        uitexture.material = new Material(uitexture.shader);    // シェーダを強制的に更新最新にする

                        // The texture itself comes from ResourceManager.ReturnTextureBuffer;
                        // info.image only decides whether a texture is applied.
                        if (!string.IsNullOrEmpty(info.image))
                        {
                            // テクスチャの情報を取得
                            Texture tex = ResourceManager.ReturnTextureBuffer;

                            // テクスチャを貼り付ける
                            uitexture.mainTexture = tex;
                            // MakePixelPerfect sizes the widget to the texture before
                            // ActorUtility.ScaleTexture adjusts it.
                            uitexture.MakePixelPerfect();

                            ActorUtility.ScaleTexture(uitexture);
                        }
                        else
                        {
                            // With no image the widget has zero size, so it draws nothing.
                            uitexture.width = uitexture.height = 0;
                        }

                        uitexture.transform.localPosition = new Vector3(0, 0, 0);
                        break;

                    case Setting.LayerType.LineCursor:

                        CursorLayer lineCursorLayer = ObnedorTools.CreateFromResourcePrefab<CursorLayer>(CURSOR_LAYER_PREFAB);
                        lineCursorLayer.prefabName = info.cursorPrefabName;

                        // As with text layers, only the first line cursor in the settings becomes
                        // current, and the page cursor below follows the same rule.
                        if (instance.lineCursorLayer == null)
                        {
                            instance.lineCursorLayer = lineCursorLayer;
                        }
                        layer = lineCursorLayer;

                        break;

                    case Setting.LayerType.PageCursor:

                        CursorLayer pageCursorLayer = ObnedorTools.CreateFromResourcePrefab<CursorLayer>(CURSOR_LAYER_PREFAB);
                        pageCursorLayer.prefabName = info.cursorPrefabName;

                        if (instance.pageCursorLayer == null)
                        {
                            instance.pageCursorLayer = pageCursorLayer;
                        }
                        layer = pageCursorLayer;

                        break;
                }

                // Position and z come straight from the settings entry; z 0 is frontmost and
                // larger values lie further back.
                layer.x = info.x;
                layer.y = info.y;
                layer.z = info.z;

                if(!info.isActive)
                {
                    // Start がはしる前にインスタンスが破壊されることに注意
                    layer.Deactivate();
                }

                // The GameObject name is both the dictionary key and what GetLayer finds the layer
                // by.
                layer.name = info.name;

                instance.rootLayer.AddChild(layer);
                // Dictionary.Add throws on a duplicate key, so layer names in the settings must be
                // unique.
                instance.layers.Add(layer.name, layer);
            }

            Debugger.Log("layers info is " + instance.layers);
        }

        /// <summary>
        /// ルートレイヤーを返します。
        /// </summary>
        public static Layer GetRootLayer()
        {
            return instance.rootLayer;
        }

        /// <summary>
        /// 特定の名前を持つレイヤーを返します。
        /// </summary>
        /// <param name="layerName">レイヤー名</param>
        /// <returns>レイヤー</returns>
        public static GameObject GetLayer(string layerName)
        {
            // Transform.Find with a plain name matches only a direct child of the root, including
            // layers not in the dictionary.
            Transform layerTransform = instance.rootLayer.transform.Find(layerName);

            if (layerTransform == null)
            {
                // A miss is reported on Obnedor.TextVRAM with the name, and null is returned
                // instead of an exception.
                Obnedor.TextVRAM.addText("Layer Not Found !!");
                Obnedor.TextVRAM.addText(layerName);
                return null;
            }
            return layerTransform.gameObject;
        }

        /// <summary>
        /// Looks the name up in the dictionary rather than the transform tree; a registered layer
        /// of another type also yields null through the as cast, but without the not-found message.
        /// </summary>
        public static Type GetLayerComponent<Type>(string layerName) where Type : Layer
        {
            if (instance.layers.ContainsKey(layerName))
            {
                return instance.layers[layerName] as Type;
            }

            Obnedor.TextVRAM.addText("Layer Not Found !!");
            Obnedor.TextVRAM.addText(layerName);

            return null;
        }

        /// <summary>
        /// 現在の最前面の z 座標を返します。
        /// </summary>
        public static float GetFrontZ()
        {
            // Starting at 0 means the result is never above 0.
            var result = 0f;
            foreach (var element in instance.layers)
            {
                // Keeps the smallest z; with z values 0, 10 and 20 the result is 0, and after one
                // CreateFrontLayer it becomes -10.
                if (result > element.Value.z)
                {
                    result = element.Value.z;
                }
            }
            return result;
        }

        public static string GetRandomLayerName()
        {
            instance.counter++;
            // The name is the counter followed by Time.time as text; for example, counter 3 at
            // time 12.5 gives "312.5".
            return instance.counter.ToString() + Time.time;
        }

        public static Layer CreateFrontLayer()
        {
            // 同じ Z 座標では取り扱いが難しくなるので、パネルモードでは Z に差を付けていた。
            // 現時点では差を付けて何が有利になるかは思いつかないので、ここでも差を付けておく。

            var layer = ObnedorTools.CreateFromResourcePrefabInParent<Layer>(LAYER_PREFAB, instance.rootLayer.gameObject);
            // Subtracting 10 from the smallest z places the new layer in front of every registered
            // one; from a smallest z of 0, successive calls give -10, -20 and so on.
            layer.z = LayerManager.GetFrontZ() - DEFAULT_LAYER_Z_DIFFERENCT;
            layer.name = LayerManager.GetRandomLayerName();
            instance.rootLayer.AddChild(layer);
            // Registering the layer lets GetFrontZ, GetLayerComponent and RemoveLayer see it.
            instance.layers.Add(layer.name, layer);
            return layer;
        }

        /// <summary>
        /// 特定のレイヤーの破棄を行います。
        /// 破棄を行わないレイヤーがあった場合は、returnで返ります。
        /// パネルやカーソルを破棄する時に使います。
        /// </summary>
        /// <param name="layer"></param>
        public static bool RemoveLayer(Layer layer)
        {
            if (layer == null) return false;
            // Only registered layers are removed; a null or unknown layer returns false and
            // changes nothing.
            if (!instance.layers.ContainsValue(layer)) return false;

            foreach (var element in instance.layers)
            {
                if (element.Value == layer)
                {
                    // Returning right after Remove ends the enumeration, since iterating a
                    // dictionary further after changing it throws.
                    instance.layers.Remove(element.Key);
                    instance.rootLayer.RemoveChild(layer);
                    layer = null;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 新しい継続テキストレイヤーを追加します。
        /// </summary>
        public static ContinuousTextLayer CreateContinuousTextLayer()
        {
            // Uses the screen size from Setting.
            int width = Setting.width;
            int height = Setting.height;

            return CreateContinuousTextLayer(width, height);
        }

        /// <summary>
        /// 新しい継続テキストレイヤーを追加します。
        /// </summary>
        public static ContinuousTextLayer CreateContinuousTextLayer(int width, int height)
        {
            // The new layer is neither registered nor added to the root, so callers must place it
            // themselves, and GetLayerComponent, GetFrontZ and RemoveLayer cannot see it.
            ContinuousTextLayer layer = ObnedorTools.CreateFromResourcePrefab<ContinuousTextLayer>(CONTINUOUS_TEXT_LAYER_PREFAB);
            layer.Initialize(width, height);
            return layer;
        }

        /// <summary>
        /// 現在表示中のテキストレイヤーを返します。
        /// </summary>
        public static Type GetCurrentTextLayer<Type>() where Type : TextLayer
        {
            // The as cast returns null when the current layer is not of the requested type.
            return instance.textLayer as Type;
        }

        public static void SetCurrentTextLayer(TextLayer layer)
        {
            instance.textLayer = layer;
        }

        public static void SetCurrentTextLayer(string layerName)
        {
            // If the name is unknown or not a TextLayer, the current text layer becomes null.
            instance.textLayer = GetLayerComponent<TextLayer>(layerName);
        }

        public static Type GetCurrentNameLayer<Type>() where Type : TextLayer
        {
            return instance.nameLayer as Type;
        }

        public static void SetCurrentNameLayer(TextLayer layer)
        {
            instance.nameLayer = layer;
        }

        public static void SetCurrentNameLayer(string layerName)
        {
            // If the name is unknown or not a TextLayer, the current name layer becomes null.
            instance.nameLayer = GetLayerComponent<TextLayer>(layerName);
        }

        public static CursorLayer GetLineCusorLayer()
        {
            return instance.lineCursorLayer;
        }

        public static CursorLayer GetPageCursorLayer()
        {
            return instance.pageCursorLayer;
        }

        /// <summary>
        /// 全レイヤーを非アクティヴにします。
        /// </summary>
        public static void DisableAllLayer()
        {
            SetAllLayerEnabled(false);
        }

        /// <summary>
        /// 全レイヤーをアクティヴにします。
        /// </summary>
        public static void EnableAllLayer()
        {
            SetAllLayerEnabled(true);
        }

        private static void SetAllLayerEnabled(bool enabled)
        {
            var layer = LayerManager.GetRootLayer();      // ルートレイヤー取得
            // GetComponentsInChildren without includeInactive skips inactive objects, so layers
            // deactivated in Initialize keep their components' enabled state; the root's own
            // components are included.
            var components = layer.gameObject.GetComponentsInChildren<MonoBehaviour>();
            foreach (var component in components)
            {
                // Only the enabled flags change; the GameObjects stay active and keep their place
                // in the hierarchy.
                component.enabled = enabled;
            }
        }
    }
}
