/*
 * Helpers for creating and removing GameObjects: loading a prefab from Resources, copying an
 * object with its local transform under a chosen parent, and a destroy that hides and detaches the
 * object before Unity removes it.
 */
using System;
using UnityEngine;

namespace JALNEDOR
{
    public static class GameObjectExtensions
    {
        public static GameObject CreateFromResources(string path)
        {
            // The path is looked up by Resources.Load relative to a Resources folder, and the
            // loaded asset is only used as the template for Instantiate.
            var gameObject = Resources.Load(path);

            var value = UnityEngine.Object.Instantiate(gameObject) as GameObject;

            // Copying the asset name drops the "(Clone)" suffix that Instantiate adds, so the
            // instance keeps the prefab's name.
            value.name = gameObject.name;
            return value;
        }

        public static void Destroy(this GameObject gameObject)
        {
            // A zero delay still defers removal, because Unity destroys the object after the
            // current update loop.
            Destroy(gameObject, 0);
        }


        public static void Destroy(this GameObject gameObject, float time)
        {
            if (gameObject == null)
            {
                return;
            }

            // Outside play mode the call does nothing and leaves the object as it is.
            if (Application.isPlaying)
            {
                // Until the delayed destroy runs, the object is hidden, renamed, unparented and
                // collapsed to zero scale, so it neither renders nor stays under its old parent.
                gameObject.SetActive(false);
                gameObject.name = "__DestroyGameObject";
                gameObject.transform.parent = null;
                gameObject.transform.localScale = Vector3.zero;
                gameObject.transform.localPosition = Vector3.zero;
                // Reading .material creates a per-object material instance; its texture is cleared
                // before the renderer loses it, and the instance is destroyed with the object.
                if (gameObject != null && gameObject.GetComponent<Renderer>() != null && gameObject.GetComponent<Renderer>().material != null)
                {
                    var material = gameObject.GetComponent<Renderer>().material;
                    gameObject.GetComponent<Renderer>().material.mainTexture = null;
                    gameObject.GetComponent<Renderer>().material = null;
                    UnityEngine.Object.Destroy(material);
                }
                UnityEngine.Object.Destroy(gameObject, time);
            }
        }

        public static GameObject Clone(this GameObject gameObject, bool? active = null, Transform parent = null)
        {
            if (gameObject == null)
            {
                return null;
            }

            var copy = UnityEngine.Object.Instantiate<GameObject>(gameObject);
            copy.name = gameObject.name;

            // With no parent given, the copy joins the original's parent. Passing
            // worldPositionStays false keeps local values, which are then copied over explicitly.
            if (parent == null)
            {
                copy.transform.SetParent(gameObject.transform.parent, false);
            }
            else
            {
                copy.transform.SetParent(parent.transform, false);
            }

            copy.transform.localPosition = gameObject.transform.localPosition;
            copy.transform.localScale = gameObject.transform.localScale;
            copy.transform.localRotation = gameObject.transform.localRotation;

            // A null value keeps whatever active state Instantiate copied from the source.
            if (active != null)
            {
                copy.SetActive((bool)active);
            }

            return copy;
        }

        public static T Clone<T>(this GameObject gameObject, bool? active = null, Transform parent = null) where T : class
        {
            if (gameObject == null)
            {
                return null;
            }

            // Only the new root object is searched for T, not its children.
            var copy = Clone(gameObject, active, parent);
            return copy.GetComponent<T>();
        }
    }
}
