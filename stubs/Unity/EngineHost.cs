// Stand-in for the Unity engine (the player loop): frames, posted actions, prefabs, destruction, the console and the UI dump.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Drives the engine stand-in. The frame loop is single-threaded; Post is the only thread-safe entry.
    /// A frame: posted actions; Start of the woken, enabled components not started yet (creation
    /// order; those created meanwhile start next frame); Update; coroutines; end-of-frame destruction.
    /// </summary>
    public static class EngineHost
    {
        internal static readonly List<GameObject> SceneObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<Object> PendingDestroy = new List<Object>();
        private static readonly ConcurrentQueue<Action> Posted = new ConcurrentQueue<Action>();
        private static readonly Stopwatch Clock = Stopwatch.StartNew();
        private static int _prefabDepth;
        private static bool _inFrame;

        static EngineHost()
        {
            ResetSettings();
        }

        /// <summary>What Application.loadedLevelName returns ("Main").</summary>
        public static string LevelName { get; set; }

        /// <summary>What Application.absoluteURL returns ("").</summary>
        public static string StartUrl { get; set; }

        /// <summary>What SystemInfo.deviceUniqueIdentifier returns.</summary>
        public static string DeviceId { get; set; }

        /// <summary>Where Resources.Load looks (the output folder's Resources).</summary>
        public static string ResourcesFolder { get; set; }

        /// <summary>PlayerPrefs file (JSON); null keeps them in memory only.</summary>
        public static string PrefsFile { get; set; }

        internal static int FrameCount { get; private set; }

        internal static bool InPrefabScope
        {
            get { return _prefabDepth > 0; }
        }

        /// <summary>Thread-safe: the action runs on the frame loop during the next Frame().</summary>
        public static void Post(Action action)
        {
            Posted.Enqueue(action);
        }

        public static void Frame()
        {
            if (_inFrame)
            {
                throw new InvalidOperationException("Frame() called from inside a frame.");
            }
            _inFrame = true;
            try
            {
                FrameCount++;
                var now = (float)Clock.Elapsed.TotalSeconds;
                // Time.time is wall-clock seconds since the clock started or was last reset, and
                // deltaTime is the plain gap from the previous frame, so the first frame after
                // Reset gets the whole wait since then. Unity scales both by Time.timeScale and
                // caps deltaTime at Time.maximumDeltaTime; this loop does neither.
                Time.deltaTime = now - Time.time;
                Time.time = now;
                for (var count = Posted.Count; count > 0 && Posted.TryDequeue(out var action); count--)
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("Posted action failed: " + e);
                    }
                }
                foreach (var behaviour in Behaviours.ToArray())
                {
                    if (behaviour._awoken && !behaviour._started && IsLive(behaviour))
                    {
                        behaviour._started = true;
                        behaviour.SendMessage("Start");
                    }
                }
                // Start and Update are the only per-frame messages this loop sends. Unity's player
                // loop also sends FixedUpdate and LateUpdate each frame, and this loop sends
                // neither.
                foreach (var behaviour in Behaviours.ToArray())
                {
                    if (behaviour._started && IsLive(behaviour))
                    {
                        behaviour.SendMessage("Update");
                    }
                }
                foreach (var coroutine in Coroutines.ToArray())
                {
                    if (!coroutine._owner)
                    {
                        coroutine._done = true;
                    }
                    else if (!coroutine._done && coroutine._startFrame != FrameCount)
                    {
                        coroutine.Step();
                    }
                }
                Coroutines.RemoveAll(c => c._done);
                DestroyPending();
            }
            finally
            {
                _inFrame = false;
            }
        }

        /// <summary>Runs frames (about 10 ms apart) until the condition holds or the time is out; whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, double timeoutSeconds)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds >= timeoutSeconds)
                {
                    return false;
                }
                Frame();
                Thread.Sleep(10);
            }
            return true;
        }

        /// <summary>Runs frames for that long (at least one).</summary>
        public static void RunFor(double seconds)
        {
            var clock = Stopwatch.StartNew();
            do
            {
                Frame();
                Thread.Sleep(10);
            }
            while (clock.Elapsed.TotalSeconds < seconds);
        }

        /// <summary>
        /// About 60 frames a second; lines are read on a background thread and executed between frames,
        /// each result written to output. Ends on `quit` or at the end of input.
        /// </summary>
        public static void Run(TextReader input, TextWriter output)
        {
            var lines = new ConcurrentQueue<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null)
                {
                    lines.Enqueue(line);
                }
                lines.Enqueue(null);
            });
            reader.IsBackground = true;
            reader.Start();
            while (true)
            {
                while (lines.TryDequeue(out var line))
                {
                    if (line == null)
                    {
                        return;
                    }
                    output.WriteLine(Execute(line));
                    output.Flush();
                    if (line.Trim() == "quit")
                    {
                        return;
                    }
                }
                Frame();
                Thread.Sleep(16);
            }
        }

        /// <summary>
        /// One console command: `click PATH` (Button, Toggle, or pointer handlers; bubbles up to the parents),
        /// `toggle PATH on|off`, `slide PATH VALUE`, `type PATH TEXT` (text then end-edit), `dump [PATH]`,
        /// `wait SECONDS`, `quit`. Answers "ok", the dump, or "error: ...". Not to be called inside a frame.
        /// </summary>
        public static string Execute(string line)
        {
            var text = (line ?? string.Empty).Trim();
            var space = text.IndexOf(' ');
            var command = space < 0 ? text : text.Substring(0, space);
            var rest = space < 0 ? string.Empty : text.Substring(space + 1).Trim();
            var last = rest.LastIndexOf(' ');
            var path = last < 0 ? rest : rest.Substring(0, last).Trim();
            var argument = last < 0 ? string.Empty : rest.Substring(last + 1);
            try
            {
                switch (command)
                {
                    case "":
                        return string.Empty;
                    case "click":
                        Click(rest);
                        return "ok";
                    case "toggle":
                        if (argument != "on" && argument != "off")
                        {
                            throw new ConsoleError("usage: toggle PATH on|off");
                        }
                        Control<Toggle>(path).isOn = argument == "on";
                        return "ok";
                    case "slide":
                        Control<Slider>(path).value = Number(argument);
                        return "ok";
                    case "type":
                        Type(rest);
                        return "ok";
                    case "dump":
                        return rest.Length == 0 ? Dump() : DumpFrom(Required(rest));
                    case "wait":
                        RunFor(Number(rest));
                        return "ok";
                    case "quit":
                        return "bye";
                    default:
                        return "error: unknown command '" + command + "' (click, toggle, slide, type, dump, wait, quit)";
                }
            }
            catch (ConsoleError e)
            {
                return "error: " + e.Message;
            }
            catch (Exception e)
            {
                Debug.LogError(text + " failed: " + e);
                return "error: " + e.GetType().Name + ": " + e.Message;
            }
        }

        /// <summary>The scene, one line per object indented by depth (see DumpTree).</summary>
        public static string Dump()
        {
            var dump = new StringBuilder();
            foreach (var root in SceneObjects.Where(IsRoot))
            {
                DumpTree(root, 0, false, dump);
            }
            return dump.ToString().TrimEnd();
        }

        /// <summary>A scene object by path: names from a root joined with '/'; null when there is none.</summary>
        public static GameObject Find(string path)
        {
            var slash = path.IndexOf('/');
            var rootName = slash < 0 ? path : path.Substring(0, slash);
            foreach (var root in SceneObjects.Where(IsRoot))
            {
                if (root.name == rootName)
                {
                    var found = slash < 0 ? root.transform : root.transform.Find(path.Substring(slash + 1));
                    if (found != null)
                    {
                        return found.gameObject;
                    }
                }
            }
            return null;
        }

        /// <summary>While open, every GameObject created (also by Instantiate) is an asset: no scene, no engine messages.</summary>
        public static IDisposable PrefabScope()
        {
            _prefabDepth++;
            return new Scope();
        }

        /// <summary>Destroys the scene at once (OnDestroy runs), drops prefabs, posted actions, coroutines and in-memory prefs; settings back to defaults.</summary>
        public static void Reset()
        {
            foreach (var root in SceneObjects.Where(IsRoot).ToArray())
            {
                DestroyNow(root);
            }
            DestroyPending();
            SceneObjects.Clear();
            Behaviours.Clear();
            Coroutines.Clear();
            PendingDestroy.Clear();
            while (Posted.TryDequeue(out _))
            {
            }
            _prefabDepth = 0;
            FrameCount = 0;
            Clock.Restart();
            Time.time = 0f;
            Time.deltaTime = 0f;
            Screen.sleepTimeout = 0;
            PlayerPrefs.Reset();
            Resources.Reset();
            Advertisement.SetStandIn(false, ShowResult.Failed);
            ResetSettings();
        }

        internal static void QueueDestroy(Object obj)
        {
            PendingDestroy.Add(obj);
        }

        /// <summary>Wakes the components of a scene hierarchy that have not had Awake yet.</summary>
        internal static void AwakeTree(GameObject gameObject)
        {
            if (!gameObject._isAsset)
            {
                Wake(gameObject);
            }
        }

        internal static void Awake(MonoBehaviour behaviour)
        {
            behaviour._awoken = true;
            behaviour.SendMessage("Awake");
        }

        private static void Wake(GameObject gameObject)
        {
            foreach (var component in gameObject._components.ToArray())
            {
                // Only whether the component has already woken or been destroyed is checked here,
                // not whether its GameObject is active. Unity calls Awake only once the GameObject
                // is active in the hierarchy.
                if (component is MonoBehaviour behaviour && !behaviour._awoken && !behaviour._destroyed)
                {
                    Awake(behaviour);
                }
            }
            foreach (var child in gameObject.transform._children.ToArray())
            {
                Wake(child.gameObject);
            }
        }

        private static bool IsLive(MonoBehaviour behaviour)
        {
            return !behaviour._destroyed && behaviour.enabled;
        }

        private static bool IsRoot(GameObject gameObject)
        {
            return !gameObject._destroyed && gameObject.transform._parent == null;
        }

        private static void DestroyPending()
        {
            while (PendingDestroy.Count > 0)
            {
                var batch = PendingDestroy.ToArray();
                PendingDestroy.Clear();
                foreach (var obj in batch)
                {
                    DestroyNow(obj);
                }
            }
            Behaviours.RemoveAll(b => b._destroyed);
            SceneObjects.RemoveAll(g => g._destroyed);
        }

        /// <summary>OnDestroy runs on the object's woken components, then its children go the same way.</summary>
        private static void DestroyNow(Object obj)
        {
            // A Transform given to Destroy is silently skipped here. Unity also refuses to destroy
            // a Transform, but it logs an error saying so.
            if (obj._destroyed || obj is Transform)
            {
                return;
            }
            if (obj is MonoBehaviour behaviour && behaviour._awoken)
            {
                behaviour.SendMessage("OnDestroy");
            }
            if (obj is Component component)
            {
                component._gameObject._components.Remove(component);
            }
            if (obj is GameObject gameObject)
            {
                foreach (var own in gameObject._components.ToArray())
                {
                    if (own is MonoBehaviour ownBehaviour && ownBehaviour._awoken)
                    {
                        ownBehaviour.SendMessage("OnDestroy");
                    }
                }
                var transform = gameObject.transform;
                foreach (var child in transform._children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                transform._parent?._children.Remove(transform);
                foreach (var own in gameObject._components)
                {
                    own._destroyed = true;
                }
            }
            obj._destroyed = true;
        }

        /// <summary>
        /// `name fill=F [hidden] [disabled] "text" input="text" value=V min=A max=B isOn=on|off texture=NAME`: fill
        /// when an Image's fillAmount is below 1; hidden when it or a parent has an enabled CanvasGroup at
        /// alpha 0; disabled for a Selectable that is not enabled and interactable.
        /// </summary>
        private static void DumpTree(GameObject gameObject, int depth, bool hidden, StringBuilder dump)
        {
            hidden = hidden || IsHiddenItself(gameObject);
            dump.Append(' ', depth * 2).Append(gameObject.name);
            var fill = gameObject.GetComponent<Image>();
            if (fill != null && fill.fillAmount < 1f)
            {
                dump.Append(" fill=").Append(fill.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
            }
            if (hidden)
            {
                dump.Append(" [hidden]");
            }
            var selectable = gameObject.GetComponent<Selectable>();
            if (selectable != null && !(selectable.enabled && selectable.interactable))
            {
                dump.Append(" [disabled]");
            }
            var text = gameObject.GetComponent<Text>();
            if (text != null)
            {
                dump.Append(" \"").Append(Escape(text.text)).Append('"');
            }
            var input = gameObject.GetComponent<InputField>();
            if (input != null)
            {
                dump.Append(" input=\"").Append(Escape(input.text)).Append('"');
            }
            var slider = gameObject.GetComponent<Slider>();
            if (slider != null)
            {
                dump.AppendFormat(CultureInfo.InvariantCulture, " value={0} min={1} max={2}", slider.value, slider.minValue, slider.maxValue);
            }
            var toggle = gameObject.GetComponent<Toggle>();
            if (toggle != null)
            {
                dump.Append(toggle.isOn ? " isOn=on" : " isOn=off");
            }
            var image = gameObject.GetComponent<RawImage>();
            if (image != null && image.texture != null)
            {
                dump.Append(" texture=").Append(image.texture.name);
            }
            dump.AppendLine();
            foreach (var child in gameObject.transform._children)
            {
                DumpTree(child.gameObject, depth + 1, hidden, dump);
            }
        }

        private static string DumpFrom(GameObject gameObject)
        {
            var parent = gameObject.transform._parent;
            var hidden = parent != null && !IsShown(parent.gameObject);
            var dump = new StringBuilder();
            DumpTree(gameObject, 0, hidden, dump);
            return dump.ToString().TrimEnd();
        }

        /// <summary>False when the object or a parent has an enabled CanvasGroup at alpha 0 (what Dump marks [hidden]).</summary>
        public static bool IsShown(GameObject gameObject)
        {
            for (var node = gameObject.transform; node != null; node = node._parent)
            {
                if (IsHiddenItself(node.gameObject))
                {
                    return false;
                }
            }
            return true;
        }

        private static bool IsHiddenItself(GameObject gameObject)
        {
            var group = gameObject.GetComponent<CanvasGroup>();
            return group != null && group.enabled && group.alpha <= 0f;
        }

        private static string Escape(string text)
        {
            return (text ?? string.Empty).Replace("\r", string.Empty).Replace("\n", "\\n");
        }

        /// <summary>The first object from path up to its root with a Button, a Toggle or enabled pointer handlers gets the click.</summary>
        private static void Click(string path)
        {
            var gameObject = Required(path);
            for (var transform = gameObject.transform; transform != null; transform = transform._parent)
            {
                var target = transform.gameObject;
                var button = target.GetComponent<Button>();
                var toggle = target.GetComponent<Toggle>();
                if (button != null || toggle != null)
                {
                    if (!IsUsable((Selectable)button ?? toggle))
                    {
                        throw new ConsoleError(target.name + " is disabled");
                    }
                    if (button != null)
                    {
                        button.onClick.Invoke();
                    }
                    else
                    {
                        toggle.isOn = !toggle.isOn;
                    }
                    return;
                }
                var handlers = target._components
                    .Where(c => (c is IPointerDownHandler || c is IPointerClickHandler) && ((Behaviour)c).enabled).ToArray();
                if (handlers.Length > 0)
                {
                    var data = new PointerEventData();
                    foreach (var handler in handlers)
                    {
                        (handler as IPointerDownHandler)?.OnPointerDown(data);
                        (handler as IPointerClickHandler)?.OnPointerClick(data);
                    }
                    return;
                }
            }
            throw new ConsoleError("nothing to click at " + path);
        }

        /// <summary>`type PATH TEXT`: the path is the first word, the text the rest of the line.</summary>
        private static void Type(string rest)
        {
            var space = rest.IndexOf(' ');
            var field = Control<InputField>(space < 0 ? rest : rest.Substring(0, space));
            field.text = space < 0 ? string.Empty : rest.Substring(space + 1);
            field.onEndEdit.Invoke(field.text);
        }

        private static float Number(string text)
        {
            if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
            {
                throw new ConsoleError("not a number: " + text);
            }
            return number;
        }

        private static T Control<T>(string path) where T : Selectable
        {
            var control = Required(path).GetComponent<T>();
            if (control == null)
            {
                throw new ConsoleError("no " + typeof(T).Name + " at " + path);
            }
            if (!IsUsable(control))
            {
                throw new ConsoleError(path + " is disabled");
            }
            return control;
        }

        private static GameObject Required(string path)
        {
            var gameObject = path.Length == 0 ? null : Find(path);
            if (gameObject == null)
            {
                throw new ConsoleError("not found: " + path);
            }
            return gameObject;
        }

        private static bool IsUsable(Selectable selectable)
        {
            return selectable.enabled && selectable.interactable;
        }

        private static void ResetSettings()
        {
            LevelName = "Main";
            StartUrl = string.Empty;
            DeviceId = "stand-in-device-0001";
            ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
            PrefsFile = null;
        }

        private sealed class Scope : IDisposable
        {
            private bool _closed;

            public void Dispose()
            {
                if (!_closed)
                {
                    _closed = true;
                    _prefabDepth--;
                }
            }
        }

        private sealed class ConsoleError : Exception
        {
            public ConsoleError(string message) : base(message)
            {
            }
        }
    }
}
