using System.Collections.Generic;

namespace ScenarioEngine.Plugin
{
    /// <summary>
    /// Waits for a tap. The page cursor shows when no more text comes before the next page clear,
    /// otherwise the line cursor. Taps arrive through Flicker: NoMove is a tap, and Down comes when
    /// SKIP is switched on during a wait. A tap while text is still being written shows the rest
    /// of it at once.
    /// </summary>
    public class TouchController : Plugin
    {
        /// <summary>
        /// The controller waiting for a tap now, if any.
        /// </summary>
        private static TouchController waiting = null;

        private Cursor cursor = null;

        private Dictionary<CursorLayer, Cursor> cursors = new Dictionary<CursorLayer, Cursor>();

        public TouchController(Actor actor) : base(actor)
        {
        }

        public override void Do(Dictionary<string, string> option, Actor.SystemOption systemOption)
        {
            Listen();
            waiting = this;
            actor.StopAnalyzeUntilTouch();

            bool isPageEnd = !actor.GetNextTokensUntilTargetCommand(PluginFactory.PAGE_CLEAR).Exists(token => token.className == PluginFactory.TEXT);
            CursorLayer cursorLayer = isPageEnd ? LayerManager.GetPageCursorLayer() : LayerManager.GetLineCusorLayer();
            if (!cursors.ContainsKey(cursorLayer))
            {
                cursors[cursorLayer] = ObnedorTools.CreateFromResourcePrefabInParent<Cursor>(cursorLayer.prefabName, cursorLayer.gameObject);
            }
            cursor = cursors[cursorLayer];
            if (!isPageEnd)
            {
                // The line cursor stands at the height of the line the next text goes to.
                TextLayer textLayer = LayerManager.GetCurrentTextLayer<TextLayer>();
                cursor.y = textLayer.y + textLayer.nextY - cursorLayer.y;
            }
            cursor.OnStartAnimation();

            if (actor.isForceTextSkip)
            {
                Utility.Delay(OnTouch);
            }
        }

        /// <summary>
        /// Takes the taps from Flicker. Text calls this as well, so a tap hurries the text that
        /// comes before the first wait.
        /// </summary>
        public static void Listen()
        {
            Flicker.Register(Flicker.Direction.NoMove, OnTouch);
            Flicker.Register(Flicker.Direction.Down, OnTouch);
        }

        private static void OnTouch()
        {
            // A controller left from an earlier scene has lost its cursor with that scene.
            if (waiting == null || waiting.cursor == null)
            {
                waiting = null;
                ContinuousTextLayer textLayer = LayerManager.GetCurrentTextLayer<ContinuousTextLayer>();
                if (textLayer != null && textLayer.isProcessing)
                {
                    textLayer.isSkip = true;
                }
                return;
            }

            TouchController target = waiting;
            waiting = null;
            target.cursor.OnEndAnimation();
            target.actor.StartAnalyzeWithTouch();
        }
    }
}
