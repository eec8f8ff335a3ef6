// The start's helpers for writing scene builders: UI objects, labels, wired buttons and the parts
// several scenes share.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class SceneKit
    {
        // A root object with a RectTransform: the screen.
        public static GameObject Canvas(string name = "Canvas")
        {
            GameObject go = new GameObject(name);
            go.AddComponent<RectTransform>();
            return go;
        }

        // A UI child stretched over its parent.
        public static GameObject Ui(string name, Transform parent, params Type[] components)
        {
            return Ui(name, parent, Vector2.zero, Vector2.one, components);
        }

        public static GameObject Ui(string name, Transform parent, Vector2 anchorMin, Vector2 anchorMax, params Type[] components)
        {
            GameObject go = new GameObject(name);
            RectTransform rt = go.AddComponent<RectTransform>();
            rt.SetParent(parent, false);
            rt.anchorMin = anchorMin;
            rt.anchorMax = anchorMax;
            rt.offsetMin = Vector2.zero;
            rt.offsetMax = Vector2.zero;
            foreach (Type t in components)
                go.AddComponent(t);
            return go;
        }

        public static Text Label(string name, Transform parent, string text = "")
        {
            Text label = Ui(name, parent, typeof(Text)).GetComponent<Text>();
            label.text = text;
            return label;
        }

        public static Button Button(string name, Transform parent, UnityEngine.Object target, string method)
        {
            Button button = NewButton(name, parent);
            button.onClick.AddPersistentListener(target, method);
            return button;
        }

        public static Button Button(string name, Transform parent, UnityEngine.Object target, string method, UnityEngine.Object argument)
        {
            Button button = NewButton(name, parent);
            button.onClick.AddPersistentListener(target, method, argument);
            return button;
        }

        public static Button Button(string name, Transform parent, UnityEngine.Object target, string method, bool argument)
        {
            Button button = NewButton(name, parent);
            button.onClick.AddPersistentListener(target, method, argument);
            return button;
        }

        public static Button Button(string name, Transform parent, UnityEngine.Object target, string method, string argument)
        {
            Button button = NewButton(name, parent);
            button.onClick.AddPersistentListener(target, method, argument);
            return button;
        }

        // A button whose click passes the button's own object (so a cloned list row passes the clone).
        public static GameObject SelfButton(string name, Transform parent, UnityEngine.Object target, string method)
        {
            Button button = NewButton(name, parent);
            button.onClick.AddPersistentListener(target, method, button.gameObject);
            return button.gameObject;
        }

        // A click handler on an existing object.
        public static Button OnClick(GameObject go, UnityEngine.Object target, string method)
        {
            Button button = go.AddComponent<Button>();
            button.onClick.AddPersistentListener(target, method);
            return button;
        }

        // A plain (non-UI) object.
        public static GameObject Obj(string name, Transform parent, params Type[] components)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
                go.transform.SetParent(parent, false);
            foreach (Type t in components)
                go.AddComponent(t);
            return go;
        }

        // A window waiting off-screen to the right, from where its manager slides it in.
        public static GameObject Window(string name, Transform canvas)
        {
            GameObject window = Ui(name, canvas, typeof(Image));
            window.transform.position = new Vector3(Screen.width * 1.5f, Screen.height / 2f, 0);
            return window;
        }

        // An InputField with its Text.
        public static InputField Field(string name, Transform parent)
        {
            InputField field = Ui(name, parent, typeof(Image)).AddComponent<InputField>();
            field.textComponent = Label("Text", field.transform);
            return field;
        }

        // "Viewport/Content" under a view; the view's ScrollRect, if it has one, gets both.
        public static Transform Content(GameObject view, params Type[] contentComponents)
        {
            RectTransform viewport = (RectTransform)Ui("Viewport", view.transform).transform;
            RectTransform content = (RectTransform)Ui("Content", viewport, contentComponents).transform;
            ScrollRect scroll = view.GetComponent<ScrollRect>();
            if (scroll != null)
            {
                scroll.viewport = viewport;
                scroll.content = content;
            }
            return content;
        }

        // The hidden tip mask shown once per version (see Guide) and its close button.
        public static GameObject TipMask(Transform canvas, string idName, string closeName = "Close")
        {
            GameObject tip = Ui("Tip Mask", canvas, typeof(Image));
            Guide guide = tip.AddComponent<Guide>();
            guide._idName = idName;
            Button(closeName, tip.transform, guide, "CloseClicked");
            tip.SetActive(false);
            return tip;
        }

        // The object named "loading": a LoadingManager with its child Text "Progress".
        public static LoadingManager Loading(Transform parent)
        {
            GameObject go = Ui("loading", parent, typeof(Image));
            Label("Progress", go.transform);
            return go.AddComponent<LoadingManager>();
        }

        private static Button NewButton(string name, Transform parent)
        {
            GameObject go = Ui(name, parent, typeof(Image));
            return go.AddComponent<Button>();
        }
    }
}
