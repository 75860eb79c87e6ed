using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ScenarioEngine
{
    /// <summary>
    /// Reveals a list of glyphs a few per frame, by elapsed time over interval, or all at once when
    /// skipping.
    /// </summary>
    public class ContinuousTextLayer : TextLayer {
        List<Character> continuousCharacters = new List<Character>();
        int startFrame;
        float deltaTime;
        int previousIndex;
        float interval;
        System.Action onFinish = null;
        System.Action<Character, int> onAddChara = null;

        public bool isProcessing { get; private set; }
        public bool isSkip { get; set;  }

        private float oneFrameTime { get { return 1f / Application.targetFrameRate; } }


        protected override void Awake() {
            base.Awake();
        }
        public void Initialize(int width, int height) {
            base.Initialize(width, height);
        }

        public void AppendLeftContinuously(List<Character> characters, float interval, System.Action onFinish) {
            AppendLeftContinuously(characters, interval, onFinish, null);
        }
        public void AppendLeftContinuously(List<Character> characters, float interval, System.Action onFinish, System.Action<Character, int> onAddChara) {
            AppendContinuously(characters, interval, onFinish, onAddChara);
        }

        public override void Clear() {
            base.Clear();
            continuousCharacters.Clear();
            onFinish = null;
            onAddChara = null;
            previousIndex = 0;
            deltaTime = 0;
        }


        void Update() {
            if(continuousCharacters.Count == 0)
                return;

            // Skips the frame in which the text was appended so the first reveal happens on a
            // later frame.
            if(startFrame == Time.frameCount)
                return;

            int start = previousIndex;
            int count = continuousCharacters.Count;

            if(!isSkip && interval > 0) {
                var workDelta = Time.deltaTime;
                // A frame taking at least 1.5 frame times counts as one frame, so a stall does not
                // reveal a burst.
                if(workDelta >= oneFrameTime * 1.5f) {
                    workDelta = oneFrameTime; // ignore one-frame delta time for heavy load.
                }
                deltaTime += workDelta;

                // With interval 0.05 and 0.12s elapsed, count is 2, so glyphs 0 and 1 are shown.
                count = (int)(deltaTime / interval);
                if(count == start) {
                    return;
                }
                if(count > continuousCharacters.Count) {
                    count = continuousCharacters.Count;
                }
            }


            var charas = new List<Character>(continuousCharacters.Skip(start).Take(count - start));

            this.previousIndex = count;

            foreach(var chara in charas) {
                chara.Activate();
                chara.MarkAsChanged();
            }

            if(onAddChara != null) {
                int i = start;
                foreach(var chara in charas) {
                    onAddChara(chara, i);
                    i += 1;
                }
            }

            // Reset happens before onFinish so the callback can start a new append.
            if(continuousCharacters.Count == count) {
                isProcessing = false;
                isSkip = false;
                this.previousIndex = 0;
                this.continuousCharacters.Clear();
                if(onFinish != null)
                    onFinish();
                onFinish = null;
            }
        }

        void AppendContinuously(List<Character> characters, float interval, System.Action onFinish, System.Action<Character, int> onAddChara) {
            // An empty list, or a call while one is already running, finishes at once without
            // showing the new glyphs.
            if(characters.Count == 0 || isProcessing) {
                if(onFinish != null)
                    onFinish();
                return;
            }
            this.interval = interval;
            this.isProcessing = true;
            this.continuousCharacters = characters;
            this.deltaTime = 0;
            this.startFrame = Time.frameCount;
            this.previousIndex = 0;
            this.onFinish = onFinish;
            this.onAddChara = onAddChara;

            // Glyphs are laid out hidden here and only activated by Update.
            foreach(var chara in this.continuousCharacters) {
                chara.Deactivate();
            }

            AppendLeft(this.continuousCharacters);
        }
    } // class
} // namespace
