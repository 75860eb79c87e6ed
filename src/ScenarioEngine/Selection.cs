/*
 * Base layer for a selection choice with size and padding fields and empty overridable hooks for
 * starting and ending a selection.
 */
using System;
using UnityEngine;

namespace ScenarioEngine
{
    public class Selection : Layer {
        public float width;
        public float height;
        public Vector2 padding;

        public virtual void OnStartSelection(Layer parent, string text, System.Action callback, int maxSelection, int index) {

        }
        public virtual void OnEndSelection() {

        }
    }
} // namespace
