/*
 * Lays out Character objects as wrapped lines inside a layer, applying configured lists of
 * characters that may not start or end a line. AppendLeft feeds each character to the current Line
 * and calls AddLine to open new lines, each stacked below the last non-empty one. Line tracks the
 * pen offset nextX, its tallest cell and how many characters overran the width. A base change sets
 * the current lines aside so later text starts a fresh block there. CalculateRect measures text by
 * laying it out on a temporary clone.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ScenarioEngine {
    public class TextLayer : Layer {
        public const string LINE_BREAK = "\n";

        public int maxWidth { get; protected set; }
        public int maxHeight { get; protected set; }

        /// <summary>
        /// Origin, in this layer's coordinates, of a block's first line; later lines in the block
        /// step down from the previous line instead.
        /// </summary>
        public float baseX { get; private set; }
        public float baseY { get; private set; }

        /// <summary>
        /// Zero when no line exists yet, so NextLine on an empty layer treats it as an empty line.
        /// </summary>
        public float nextX { get {
            return lines.Count == 0 ? 0 : lines[currentLineNumber].nextX;
        } }

        public float nextY { get {
            return lines.Count == 0 ? 0 : lines[currentLineNumber].baseY;
        } }

        public bool isAutoLineBreak { get; set; }

        /// <summary>
        /// Index of the line taking text; AddLine always sets it to the last index, so layout never
        /// returns to an earlier line.
        /// </summary>
        private int currentLineNumber;
        private List<List<Line>> unControlledLines = new List<List<Line>>();
        private List<Line> lines = new List<Line>();

        public List<Character> characters { get; private set; }

        protected virtual void Awake() {
            isAutoLineBreak = true;
            baseX = 0f;
            baseY = 0f;
            maxWidth = 0;
            maxHeight = 0;
            characters = new List<Character>();
        }

        public void Initialize(int width, int height) {
            this.maxWidth = width;
            this.maxHeight = height;
        }

        //========================
        // Base
        //========================
        public void SetBase(float x, float y) {
            SetBaseX(x);
            SetBaseY(y);
        }

        /// <summary>
        /// With lines present, any base change retires them, so the next append has no prior line
        /// and starts exactly at the new base. SetBase therefore pushes once for x, and the y call
        /// finds lines already empty.
        /// </summary>
        public void SetBaseX(float x) {
            this.baseX = x;
            PushToUnControlledLines();
        }

        public void SetBaseY(float y) {
            this.baseY = y;
            PushToUnControlledLines();
        }

        public void SetAbsoluteBase(float x, float y) {
            SetAbsoluteBaseX(x);
            SetAbsoluteBaseY(y);
        }

        public void SetAbsoluteBaseX(float x) {
            SetBaseX(x - this.x);
        }

        public void SetAbsoluteBaseY(float y) {
            SetBaseY(y - this.y);
        }

        /// <summary>
        /// Unlike the setters, this keeps the current lines, so the next AddLine takes x 0 but
        /// still stacks y below the last line.
        /// </summary>
        public void ResetBase() {
            this.baseX = 0;
            this.baseY = 0;
        }
        //========================
        // Append
        //========================
        public void AppendLeft(List<Character> characters) {
            for (int index = 0; index < characters.Count; index ++) {
                Character c = characters[index];
                c.depth = -(int)z;

                if (lines.Count == 0) {
                    AddLine();
                }

                Line line = lines[currentLineNumber];
                // The break only opens a line; it is never placed in one, though it is still
                // parented and recorded below.
                if (c.Equals(TextLayer.LINE_BREAK)) {
                    AddLine();
                }
                else if (line.IsOver(c) && TextLayer.IsNotPermittedAtStartCharacter(c)) {
                    // The first such character may hang past the width. Once one already hangs,
                    // the tail moves to a new line: trailing characters barred at start or end,
                    // plus the next allowed one, are popped back to front. So a tail of allowed A
                    // then barred P becomes a new line A, P, and c follows.
                    if (line.numOfHanging == 0) {
                        line.AddLast(c);
                    } else {
                        Line prevLine = AddLine();
                        while (!line.IsEmpty) {
                            Character last = line.PopLast();
                            prevLine.AddFirst(last);
                            if (TextLayer.IsNotPermittedAtStartOrEndCharacter(last)) { continue; }
                            break;
                        }
                        line = prevLine;
                        line.AddLast(c);
                    }
                }
                else if (line.becomeFull(c) && TextLayer.IsNotPermittedAtEndCharacter(c)) {
                    Character next = (index == characters.Count - 1) ? null : characters[index + 1];
                    // The look-ahead sees only this call's list. If the next character may not
                    // start a line, c stays so the two are not split. Otherwise c moves to a new
                    // line with the run of trailing characters that may not end one.
                    if (next != null && IsNotPermittedAtStartCharacter(next)) {
                        line.AddLast(c);
                    } else {
                        Line prevLine = AddLine();
                        while (!line.IsEmpty) {
                            Character last = line.Last();
                            if (IsNotPermittedAtEndCharacter(last)) {
                                last = line.PopLast();
                                prevLine.AddFirst(last);
                                continue;
                            } else {
                                break;
                            }
                        }
                        line = prevLine;
                        line.AddLast(c);
                    }
                }
                else {
                    if (line.IsOver(c)) {
                        line = AddLine();
                    }
                    line.AddLast(c);
                }
            }

            foreach (Character c in characters) {
                AddChild(c);
                this.characters.Add(c);
            }
        }
        //========================
        // Control
        //========================
        public void NextLine() {
            // A current line with no advance, or no line at all, makes this a no-op, so repeated
            // calls don't pile up empty lines; ForceNextLine always adds one.
            if (nextX <= 0) {
                return;
            }
            ForceNextLine();
        }

        public void ForceNextLine() {
            AddLine();
        }

        /// <summary>
        /// Characters are released before the list is emptied, since ReleaseAllCharacters walks it;
        /// with lines empty, nextX and nextY read 0 again.
        /// </summary>
        public virtual void Clear() {
            ReleaseAllCharacters();
            this.characters.Clear();
            this.unControlledLines.Clear();
            this.lines.Clear();
            this.currentLineNumber = 0;
        }

        /// <summary>
        /// Lays the characters out on a clone attached to the root layer, leaving this layer's
        /// lines untouched. It then takes the furthest right edge x + cellWidth and the lowest
        /// bottom y - cellHeight, both starting from 0. Height is therefore zero or negative: one
        /// row of 30-high cells at y 0 gives -30.
        /// </summary>
        public Rect CalculateRect(List<Character> characters) {
            TextLayer dummyTextLayer = GameObject.Instantiate(this);
            LayerManager.GetRootLayer().AddChild(dummyTextLayer);

            dummyTextLayer.Initialize(maxWidth, maxHeight);
            dummyTextLayer.Clear();
            dummyTextLayer.AppendLeft(characters);

            float width = 0;
            float height = 0;
            foreach (Character c in dummyTextLayer.characters) {
                if (width < c.x + c.cellWidth) {
                    width = c.x + c.cellWidth;
                }
                if (height > c.y - c.cellHeight) {
                    height = c.y - c.cellHeight;
                }
            }

            dummyTextLayer.Clear();
            Destroy(dummyTextLayer.gameObject);

            return new Rect(0, 0, width, height);
        }

        private void PushToUnControlledLines() {
            if (lines.Count == 0) {
                return;
            }
            unControlledLines.Add(lines);
            lines = new List<Line>();
        }

        private void ReleaseAllCharacters() {
            if (this.characters == null) {
                return;
            }

            foreach (Character c in this.characters) {
                c.Release();
            }
        }

        //========================
        // Line
        //========================
        private Line AddLine() {
            // The first line of a block sits at baseY. A later line starts from the last line's
            // baseY and subtracts the height of the nearest non-empty line found scanning back, or
            // the configured cell height if all lines are empty. Example: L0 at 0 with height 40
            // puts L1 at -40; if L1 stays empty, L2 goes to -80 using L0's height.
            float lineBaseY = baseY;
            
            if (lines.Count > 0) {
                lineBaseY = lines[lines.Count - 1].baseY;
                bool found = false;
                for (int i = lines.Count - 1; i >= 0; i --) {
                    Line l = lines[i];
                    if (l.IsEmpty) { continue; }

                    lineBaseY -= l.height;
                    found = true;
                    break;
                }
                if (!found) {
                    lineBaseY -= Setting.text.cellHeight;
                }
            }

            Line line = new Line(maxWidth, baseX, lineBaseY);
            this.lines.Add(line);

            currentLineNumber = lines.Count - 1;

            return line;
        }
        //========================
        // Character function
        //========================
        private static bool IsPermittedAtStartCharacter(Character c) {
            return !TextLayer.IsNotPermittedAtStartCharacter(c);
        }

        private static bool IsPermittedAtEndCharacter(Character c) {
            return !TextLayer.IsNotPermittedAtEndCharacter(c);
        }

        private static bool IsPermittedAtStartAndEndCharacter(Character c) {
            return TextLayer.IsNotPermittedAtStartOrEndCharacter(c);
        }

        private static bool IsNotPermittedAtStartCharacter(Character c) {
            return Setting.text.notPermittedAtStartCharacters.Contains(c.chara);
        }

        private static bool IsNotPermittedAtEndCharacter(Character c) {
            return Setting.text.notPermittedAtEndCharacters.Contains(c.chara);
        }

        private static bool IsNotPermittedAtStartOrEndCharacter(Character c) {
            return IsNotPermittedAtStartCharacter(c) || IsNotPermittedAtEndCharacter(c);
        }
    }
    //========================
    // Line
    //========================
    class Line {
        public float baseX { get; private set; }
        public float baseY { get; private set;  }
        public float nextX { get; private set; }
        public float height { get; private set; }
        /// <summary>
        /// Counts characters that overflowed when added; any pop decrements it while it is
        /// positive, whichever character leaves.
        /// </summary>
        public int numOfHanging { get; private set; }

        public LinkedList<Character> characters { get; private set;  }

        int width;
        public Line(int width, float baseX, float baseY) {
            this.width = width;
            this.baseX = baseX;
            this.baseY = baseY;
            this.characters = new LinkedList<Character>();
        }

        public void AddLast(Character c) {
            if (c == null) {
                return;
            }
            // Overflow is judged before the pen advances, and placement uses the old pen, so with
            // baseX 10 and nextX 40 the character goes to x 50.
            if (IsOver(c)) {
                numOfHanging ++;
            }

            this.characters.AddLast(c);
            c.vec2 = new Vector2(baseX + nextX, baseY);

            nextX += c.cellWidth;
            UpdateHeight(c);
        }

        public void AddFirst(Character c) {
            if (c == null) {
                return;
            }
            if (IsOver(c)) {
                numOfHanging ++;
            }

            foreach (Character q in this.characters) {
                q.x += c.cellWidth;
            }

            this.characters.AddFirst(c);
            c.vec2 = new Vector2(baseX, baseY);

            nextX += c.cellWidth;
            UpdateHeight(c);
        }

        public Character PopFirst() {
            if (IsEmpty) {
                return null;
            }

            Character c = this.characters.First.Value;
            this.characters.RemoveFirst();

            if (numOfHanging > 0) {
                numOfHanging --;
            }

            foreach (Character q in this.characters) {
                q.x -= c.cellWidth;
            }

            nextX -= c.cellWidth;

            return c;
        }

        public Character PopLast() {
            if (IsEmpty) {
                return null;
            }

            Character c = Last();
            this.characters.RemoveLast();

            if (numOfHanging > 0) {
                numOfHanging --;
            }

            nextX -= c.cellWidth;

            return c;
        }

        public bool IsOver(Character c) {
            if (c == null) {
                return false;
            }
            // With width 100 and nextX 90, a 10-wide cell ends at 100 and fits, while an 11-wide
            // one is over.
            return nextX + c.cellWidth > width;
        }

        public bool IsFull {
            get {
                if (this.characters.Count == 0) {
                    return false;
                }
                // nextX already includes the last character, so this asks whether one more cell of
                // its width would overflow.
                return IsOver(this.characters.Last.Value);
            }
        }

        public bool becomeFull(Character c) {
            if (c == null) {
                return false;
            }
            return nextX + c.cellWidth <= width && width < nextX + c.cellWidth * 2;
        }

        public Character Last() {
            if (IsEmpty) {
                return null;
            }

            return this.characters.Last.Value;
        }

        public bool IsEmpty { get { return this.characters.Count == 0; } }

        private void UpdateHeight(Character c) {
            if (height > c.cellHeight) { return; }

            height = c.cellHeight;
        }
    }
}
