/*
 * Base scene node around a GameObject's transform, with helpers to parent, list, destroy or
 * unparent children and to create new layers. Adding a child keeps its local transform and gives
 * it the parent's Unity layer. Removing a child destroys it, while detaching only clears its
 * parent.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace ScenarioEngine
{
    public class Layer : BaseComponent {

        /// <summary>
        /// Assigning transform.parent keeps the world transform, which would change the local
        /// values. They are saved first and restored after reparenting.
        /// </summary>
        public void AddChild(GameObject child) {
            var localPosition = child.transform.localPosition;
            var localRotation = child.transform.localRotation;
            var localScale = child.transform.localScale;

            child.transform.parent = this.transform;
            NGUITools.SetLayer(child, this.gameObject.layer);

            child.transform.localPosition = localPosition;
            child.transform.localRotation = localRotation;
            child.transform.localScale = localScale;
        }
        /// <summary>
        /// Returns null when the child at that index has no Layer component.
        /// </summary>
        public Layer GetChild(int index) {
            return this.gameObject.transform.GetChild(index).GetComponent<Layer>();
        }
        /// <summary>
        /// Children without a Layer are skipped, so list positions can differ from transform
        /// indices.
        /// </summary>
        public List<Layer> GetChildren() {
            var children = new List<Layer>();
            for(int i = 0; i < this.transform.childCount; ++i) {
                var layer = this.transform.GetChild(i).GetComponent<Layer>();
                if(layer != null)
                    children.Add(layer);
            }
            return children;
        }
        public void AddChild(Layer child) {
            AddChild(child.gameObject);
        }
        /// <summary>
        /// Unity's Destroy takes effect at the end of the frame, so the child is still present
        /// until then.
        /// </summary>
        public void RemoveChild(GameObject child) {
            UnityEngine.Object.Destroy(child);
        }
        public void RemoveChild(Layer child) {
            RemoveChild(child.gameObject);
        }
        public void DetachChild(GameObject child) {
            child.transform.parent = null;
        }
        public void DetachChild(Layer child) {
            DetachChild(child.gameObject);
        }
        /// <summary>
        /// A forward loop works because Destroy is deferred and childCount stays the same during
        /// the loop.
        /// </summary>
        public void RemoveAllChildren() {
            for(int i = 0; i < this.transform.childCount; ++i) {
                UnityEngine.Object.Destroy(this.transform.GetChild(i).gameObject);
            }
        }
        /// <summary>
        /// Walks backwards because unparenting removes the child immediately and shifts later
        /// indices.
        /// </summary>
        public void DetachAllChildren(bool isDetach) {
            for(int i = this.transform.childCount - 1; i >= 0; --i) {
                this.transform.GetChild(i).parent = null;
            }
        }
        public Layer GetParentLayer() {
            return this.gameObject.transform.parent.gameObject.GetComponent<Layer>();
        }
        public static void Destroy(Layer layer) {
            UnityEngine.Object.Destroy(layer.gameObject);
        }

        /// <summary>
        /// The new GameObject starts at the scene root until added to a parent.
        /// </summary>
        public static T CreateLayer<T>(string name) where T : Layer {
            var go = new GameObject(name);
            return go.AddComponent<T>();
        }
        public static T CreateLayer<T>() where T : Layer {
            return CreateLayer<T>("Layer");
        }
    }
} // namespace
