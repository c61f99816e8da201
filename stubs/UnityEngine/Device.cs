// Stand-in for the host program and the phone: runs frames in real time and reads typed commands, one a line.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Device
    {
        public const string Commands =
            "gps LAT LON | tap PATH | type PATH TEXT | drag PATH DX DY | swipe DX DY | hold KEY SECONDS | wait SECONDS | pause | resume | notify KEY=VALUE | show | quit";

        internal static bool quitting;

        /// <summary>
        /// The user opens a push notification with this extra data; the push service listens here.
        /// </summary>
        public static event Action<Dictionary<string, object>> OnNotificationOpened;

        /// <summary>
        /// Unloads every object and forgets time, input and the prefs read so far, as a fresh start of the player.
        /// </summary>
        public static void Reset()
        {
            Scene.Clear();
            Time.time = 0;
            Time.frameCount = 0;
            Input.location = new LocationService();
            Input.touches = new Touch[0];
            Input.touchFrames.Clear();
            Input.heldUntil.Clear();
            OnNotificationOpened = null;
            quitting = false;
            PlayerPrefs.Reload();
        }

        public static void Frame(float deltaTime)
        {
            Time.frameCount++;
            // deltaTime is the real time between loop passes and is not capped, unlike Unity,
            // which limits it to Time.maximumDeltaTime.
            Time.deltaTime = deltaTime;
            Time.unscaledDeltaTime = deltaTime;
            Time.time += deltaTime;
            Input.touches = Input.touchFrames.Count > 0 ? Input.touchFrames.Dequeue() : new Touch[0];
            Scene.Frame();
        }

        /// <summary>
        /// Runs frames about 30 times a second and the commands read from input, until quit or the end of input.
        /// </summary>
        public static void Run(TextReader input)
        {
            Console.WriteLine("Commands: " + Commands);
            ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null)
                {
                    lines.Enqueue(line);
                }
                lines.Enqueue("quit");
            });
            reader.IsBackground = true;
            reader.Start();

            Stopwatch clock = Stopwatch.StartNew();
            double last = 0;
            double busyUntil = 0;
            while (!quitting)
            {
                double now = clock.Elapsed.TotalSeconds;
                while (!quitting && now >= busyUntil && lines.TryDequeue(out string line))
                {
                    busyUntil = now + Execute(line);
                }
                Frame((float)(now - last));
                last = now;
                Thread.Sleep(Math.Max(0, (int)((now + 1.0 / 30 - clock.Elapsed.TotalSeconds) * 1000)));
            }
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Carries out one typed command; answers how many seconds it lasts before the next one is read.
        /// </summary>
        public static float Execute(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return 0;
            }
            Console.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                case "gps":
                    Input.location.Fix(Number(words[1]), Number(words[2]));
                    break;
                case "tap":
                    Tap(words[1]);
                    break;
                case "type":
                    InputField field = Find(words[1])?.GetComponent<InputField>();
                    if (field != null)
                    {
                        field.text = string.Join(" ", words.Skip(2));
                    }
                    else
                    {
                        Console.WriteLine("no input field at " + words[1]);
                    }
                    break;
                case "drag":
                    Drag(words[1], new Vector2(Number(words[2]), Number(words[3])));
                    break;
                case "swipe":
                    Vector2 from = new Vector2(540, 960);
                    Input.touchFrames.Enqueue(new[] { new Touch { position = from, phase = TouchPhase.Began } });
                    Input.touchFrames.Enqueue(new[] { new Touch { position = from + new Vector2(Number(words[1]), Number(words[2])), phase = TouchPhase.Ended } });
                    break;
                case "hold":
                    Input.heldUntil[(KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)] = Time.time + Number(words[2]);
                    return Number(words[2]);
                case "wait":
                    return Number(words[1]);
                case "pause":
                case "resume":
                    Scene.SendToAll("OnApplicationPause", words[0] == "pause");
                    break;
                case "notify":
                    Dictionary<string, object> data = words.Skip(1).Select(w => w.Split('=', 2)).ToDictionary(p => p[0], p => (object)(p.Length > 1 ? p[1] : string.Empty));
                    Safely(() => OnNotificationOpened?.Invoke(data));
                    break;
                case "show":
                    Console.Write(Show());
                    break;
                case "quit":
                    quitting = true;
                    break;
                default:
                    Console.WriteLine("unknown command; commands: " + Commands);
                    break;
            }
            return 0;
        }

        private static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The object at a slash path from a root, e.g. "Game/UI/Map/MessagesButton"; "Name#2" takes the third of that name.
        /// </summary>
        public static GameObject Find(string path)
        {
            // Unlike Unity's GameObject.Find, which returns only active objects, a path part with
            // no active match falls back to an inactive object of that name, and a #N suffix picks
            // among same-named siblings by index whatever their state.
            IEnumerable<Transform> level = Scene.roots;
            GameObject found = null;
            foreach (string part in path.Split('/'))
            {
                string[] nameAndIndex = part.Split('#');
                List<GameObject> named = level.Select(t => t.gameObject).Where(g => g.name == nameAndIndex[0]).ToList();
                found = nameAndIndex.Length > 1 ? named.ElementAtOrDefault(int.Parse(nameAndIndex[1]))
                    : named.FirstOrDefault(g => g.activeInHierarchy) ?? named.FirstOrDefault();
                if (found == null)
                {
                    return null;
                }
                level = found.transform.children;
            }
            return found;
        }

        private static GameObject Visible(string path)
        {
            GameObject go = Find(path);
            if (go == null || !go.activeInHierarchy)
            {
                Console.WriteLine("nothing to see at " + path);
                return null;
            }
            return go;
        }

        private static void Tap(string path)
        {
            GameObject go = Visible(path);
            if (go == null)
            {
                return;
            }
            PointerEventData data = new PointerEventData { button = PointerEventData.InputButton.Left, position = go.transform.position };
            // Pointer events go only to components on the tapped object itself, while Unity's
            // input module hands them to the nearest object up the hierarchy that handles them.
            foreach (IPointerDownHandler handler in go.components.OfType<IPointerDownHandler>().ToList())
            {
                Safely(() => handler.OnPointerDown(data));
            }
            foreach (IPointerUpHandler handler in go.components.OfType<IPointerUpHandler>().ToList())
            {
                Safely(() => handler.OnPointerUp(data));
            }
            // The Button click and the Toggle flip are done directly here, so other
            // IPointerClickHandler components get no click, unlike Unity, where the click event
            // reaches the pressed object's click handler.
            Button button = go.GetComponent<Button>();
            if (button != null && button.interactable)
            {
                button.onClick.Invoke();
            }
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null && toggle.interactable)
            {
                toggle.isOn = !toggle.isOn;
            }
        }

        /// <summary>
        /// A drag on the right half of the object, moving by the given delta.
        /// </summary>
        private static void Drag(string path, Vector2 delta)
        {
            GameObject go = Visible(path);
            if (go == null)
            {
                return;
            }
            Vector2 at = (Vector2)go.transform.position + new Vector2(go.transform.rect.width / 4, 0);
            PointerEventData data = new PointerEventData { button = PointerEventData.InputButton.Left, position = at, delta = delta };
            // Only OnDrag is sent here, and only once; Unity's event system also sends the
            // begin-drag and end-drag events and repeats OnDrag on every frame of the move.
            foreach (IDragHandler handler in go.components.OfType<IDragHandler>().ToList())
            {
                Safely(() => handler.OnDrag(data));
            }
        }

        private static void Safely(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// What a person would see: each active object with its texts, images, toggles, positions and sizes.
        /// </summary>
        public static string Show()
        {
            StringBuilder text = new StringBuilder();
            foreach (Transform root in Scene.roots.ToList())
            {
                Show(root.gameObject, 0, text);
            }
            return text.ToString();
        }

        private static void Show(GameObject go, int depth, StringBuilder text)
        {
            if (!go.activeSelf)
            {
                return;
            }
            RectTransform t = go.transform;
            text.Append(new string(' ', depth * 2)).Append(go.name);
            if (t.anchoredPosition != Vector2.zero) text.Append(" at ").Append(t.anchoredPosition);
            if (t.sizeDelta != Vector2.zero) text.Append(" size ").Append(t.sizeDelta);
            if (Math.Abs(t.localAngle) > 0.01f) text.Append(" turned ").Append(t.eulerAngles.z.ToString("0.#", CultureInfo.InvariantCulture));
            if (t.localScale != new Vector3(1, 1, 1)) text.Append(" scale ").Append((Vector2)t.localScale);
            foreach (Component c in go.components)
            {
                if (c is Behaviour b && !b.enabled) continue;
                if (c is Text label) text.Append(" text \"").Append(label.text.Replace("\n", "\\n")).Append('"');
                if (c is Image image) text.Append(" image ").Append(image.sprite == null ? "none" : image.sprite.name).Append(" colour ").Append(image.color)
                    .Append(image.fillAmount < 1 ? " filled " + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture) : string.Empty);
                if (c is RawImage raw) text.Append(" picture ").Append(raw.texture == null ? "none" : raw.texture.width + "x" + raw.texture.height);
                if (c is Toggle toggle) text.Append(toggle.isOn ? " toggle on" : " toggle off");
                if (c is InputField field) text.Append(" field \"").Append(field.text).Append('"');
                if (c is Button button) text.Append(button.interactable ? " button" : " button (disabled)");
                if (c is CanvasGroup group && group.alpha < 1) text.Append(" alpha ").Append(group.alpha.ToString("0.##", CultureInfo.InvariantCulture));
            }
            text.AppendLine();
            foreach (Transform child in t.children)
            {
                Show(child.gameObject, depth + 1, text);
            }
        }
    }
}
