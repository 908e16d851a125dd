// The device stand-in: it starts the activity that AndroidManifest.xml names as the launcher,
// as Android does (create with no saved state, start, resume), and is the screen. It prints the
// shown page (visible labels; buttons, image buttons, entries, sliders and list rows numbered),
// toasts, alerts and opened links, and takes typed input:
//   tap N|LABEL | pick N|LABEL | type N TEXT | back | answer yes|no | refresh | sleep | resume | wait SECONDS
//   | screen | quit
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Android
{
    public class AndroidDevice
    {
        readonly TextWriter _Out;
        readonly Dictionary<int, Action<string>> _Actions = new Dictionary<int, Action<string>>();
        readonly Dictionary<string, int> _Labels = new Dictionary<string, int>();
        Looper _Looper;
        FormsApplicationActivity _Activity;

        public AndroidDevice(TextWriter output)
        {
            _Out = output;
        }

        /// <summary>
        /// Starts the launcher activity of the manifest; its assembly lies beside the manifest.
        /// </summary>
        public void Launch(string manifestPath)
        {
            XNamespace android = "http://schemas.android.com/apk/res/android";
            // Only the MAIN action picks the activity here, and the first activity that has it
            // wins, whereas an Android launcher lists only activities with both MAIN and the
            // LAUNCHER category.
            var activityName = XDocument.Load(manifestPath).Descendants("activity")
                .First(a => a.Descendants("action").Any(i => (string)i.Attribute(android + "name") == "android.intent.action.MAIN"))
                .Attribute(android + "name").Value;
            var folder = Path.GetDirectoryName(Path.GetFullPath(manifestPath));
            // The activity's assembly is named by a leading part of its namespace.
            var names = activityName.Split('.');
            // Android loads an app's code from its package; here the type comes from the longest
            // dotted prefix of the activity name that has a .dll beside the manifest, so for A.B.C
            // the files A.B.dll and then A.dll are tried.
            var type = Enumerable.Range(1, names.Length - 1).Reverse()
                .Select(n => Path.Combine(folder, string.Join(".", names.Take(n)) + ".dll"))
                .Where(File.Exists).Select(p => Assembly.LoadFrom(p).GetType(activityName)).First(t => t != null);
            _Looper = Looper.StartMain(() =>
            {
                _Activity = (FormsApplicationActivity)Activator.CreateInstance(type);
                _Activity.PerformCreate(null);
                _Activity.PerformStart();
                _Activity.PerformResume();
            });
            Settle();
        }

        /// <summary>
        /// Runs one line of input and prints the screen; false once the user quits.
        /// </summary>
        public bool Execute(string line)
        {
            var words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            var command = words.Length > 0 ? words[0] : "screen";
            if (command == "quit")
                return false;
            if (command == "wait" && words.Length > 1)
                Thread.Sleep(TimeSpan.FromSeconds(double.Parse(words[1])));
            else
                _Looper.Send(_ => Run(command, words), null);
            Settle();
            return true;
        }

        void Run(string command, string[] words)
        {
            int number;
            switch (command)
            {
                case "tap":
                case "pick":
                case "type":
                    // A tap names its item by number or by its label: tap <next>, pick English.
                    var label = string.Join(" ", words.Skip(1));
                    var row = _Labels.Keys.FirstOrDefault(k => k.StartsWith("row: ") && (k + " ").Contains(" " + label + " "));
                    if (words.Length > 1 && int.TryParse(words[1], out number) && _Actions.ContainsKey(number))
                        _Actions[number](words.Length > 2 ? words[2] : null);
                    else if (command != "type" && (_Labels.TryGetValue(label, out number) || row != null && _Labels.TryGetValue(row, out number)))
                        _Actions[number](null);
                    else
                        _Out.WriteLine("No item " + (words.Length > 1 ? words[1] : ""));
                    break;
                case "answer":
                    if (_Activity.Alert != null)
                    {
                        var alert = _Activity.Alert;
                        _Activity.Alert = null;
                        alert.SetResult(words.Length > 1 && words[1] == "yes" && alert.Accept != null);
                    }
                    break;
                case "back":
                    if (_Activity.Alert != null)
                        Run("answer", new[] { "answer", "no" });
                    else if (!_Activity.Application.MainPage.SendBackButtonPressed())
                        Run("sleep", words);
                    break;
                case "refresh":
                    var list = Views(_Activity.CurrentPage).OfType<ListView>().FirstOrDefault(l => l.IsPullToRefreshEnabled);
                    list?.BeginRefresh();
                    break;
                case "sleep":
                    _Activity.PerformPause();
                    _Activity.PerformStop();
                    break;
                case "resume":
                    _Activity.PerformRestart();
                    _Activity.PerformStart();
                    _Activity.PerformResume();
                    break;
            }
        }

        /// <summary>
        /// Gives the main thread a moment for what the input started, and at most three seconds
        /// to run what it has queued and finish its animations, then prints the screen.
        /// </summary>
        void Settle()
        {
            Thread.Sleep(700);
            var until = DateTime.UtcNow.AddSeconds(3);
            while (DateTime.UtcNow < until && (_Looper.Pending > 0 || Forms.IsAnimating))
                Thread.Sleep(50);
            _Looper.Send(_ => _Out.Write(Screen()), null);
            _Out.Flush();
        }

        string Screen()
        {
            var text = new StringBuilder();
            string toast;
            while (Android.Widget.Toast.Shown.TryDequeue(out toast))
                text.AppendLine(toast.StartsWith("Link opened: ") ? toast : "Toast: " + toast);
            _Actions.Clear();
            _Labels.Clear();
            var page = _Activity.CurrentPage;
            text.AppendLine("== " + (page == null ? "(nothing)" : page.GetType().Name) + " ==");
            if (page != null)
                Print(page, text);
            var alert = _Activity.Alert;
            if (alert != null)
                text.AppendLine(string.Format("Alert: {0}: {1} [{2}{3}]", alert.Title, alert.Message,
                    alert.Accept == null ? "" : "answer yes: " + alert.Accept + " | ", "answer no: " + alert.Cancel));
            text.AppendLine("----");
            foreach (var line in text.ToString().Split('\n').Where(l => l.StartsWith("[")))
            {
                var end = line.IndexOf("] ");
                var item = line.Substring(end + 2).Trim();
                if (end > 0 && !_Labels.ContainsKey(item))
                    _Labels[item] = int.Parse(line.Substring(1, end - 1));
            }
            return text.ToString();
        }

        int Add(Action<string> action)
        {
            _Actions[_Actions.Count + 1] = action;
            return _Actions.Count;
        }

        void Print(Element element, StringBuilder text)
        {
            var visual = element as VisualElement;
            if (visual != null && (!visual.IsVisible || visual.Opacity <= 0))
                return;
            var onClick = element.GetType().GetMethod("OnClick", Type.EmptyTypes);
            var tap = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            if (element is ListView list)
                PrintRows(list, text);
            else if (element is Button button)
                text.AppendLine(string.Format("[{0}] {1}{2}", Add(_ => ((IButtonController)button).SendClicked()), string.IsNullOrEmpty(button.Text) ? "(button)" : button.Text, button.IsEnabled ? "" : " (disabled)"));
            else if (element is Entry entry)
                text.AppendLine(string.Format("[{0}] entry: {1}", Add(value => TypeInto(entry, value)), string.IsNullOrEmpty(entry.Text) ? "(" + entry.Placeholder + ")" : entry.Text));
            else if (element is Slider slider)
                text.AppendLine(string.Format("[{0}] slider: {1} of {2}", Add(value => slider.Value = double.Parse(value)), slider.Value, slider.Maximum));
            else if (element is Label label)
            {
                if (!string.IsNullOrEmpty(label.Text))
                    text.AppendLine(label.Text);
            }
            else if (element is ActivityIndicator indicator)
            {
                if (indicator.IsRunning)
                    text.AppendLine("(busy)");
            }
            else if (onClick != null)
                text.AppendLine(string.Format("[{0}] {1}", Add(_ => onClick.Invoke(element, null)), ImageName(element)));
            else if (tap != null)
                text.AppendLine(string.Format("[{0}] (tap area)", Add(_ => tap.SendTapped((View)element))));
            else
                foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                    Print(child, text);
        }

        void PrintRows(ListView list, StringBuilder text)
        {
            if (list.IsRefreshing)
                text.AppendLine("(refreshing)");
            var rows = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            for (var index = 0; index < rows.Count; index++)
            {
                var cell = rows[index];
                var row = index;
                var content = new StringBuilder();
                var view = (cell as ViewCell)?.View;
                if (cell is TextCell textCell)
                    content.Append(textCell.Text);
                else if (view != null)
                    foreach (var part in Views(view).Where(v => Shown(v, view)))
                    {
                        if (part is Label l && !string.IsNullOrEmpty(l.Text))
                            content.Append(l.Text + " ");
                        else if (part is Image image && image.Source != null)
                            content.Append(ImageName(image) + " ");
                    }
                text.AppendLine(string.Format("[{0}] row: {1}", Add(_ => list.NotifyRowTapped(row)), content.ToString().Trim()));
                if (view != null)
                    foreach (var button in Views(view).OfType<Button>().Where(b => Shown(b, view)))
                        text.AppendLine(string.Format("[{0}]   {1} in the row above", Add(_ => ((IButtonController)button).SendClicked()), string.IsNullOrEmpty(button.Text) ? "(button)" : button.Text));
            }
        }

        static bool Shown(VisualElement element, View root)
        {
            for (var e = element; e != null && e != root.Parent; e = e.Parent as VisualElement)
                if (!e.IsVisible || e.Opacity <= 0)
                    return false;
            return true;
        }

        static IEnumerable<VisualElement> Views(Element element)
        {
            if (element is VisualElement visual)
                yield return visual;
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                foreach (var view in Views(child))
                    yield return view;
        }

        static string ImageName(Element element)
        {
            var image = element as Image ?? Views(element).OfType<Image>().FirstOrDefault();
            var file = (image?.Source as FileImageSource)?.File;
            return file == null ? "(image)" : "<" + Path.GetFileNameWithoutExtension(file) + ">";
        }

        /// <summary>
        /// Focus, the text, then the focus leaves: triggers on Unfocused run.
        /// </summary>
        static void TypeInto(Entry entry, string value)
        {
            var focused = (BindablePropertyKey)typeof(VisualElement).GetField("IsFocusedPropertyKey", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            entry.SetValue(focused, true);
            entry.Text = value ?? "";
            entry.SetValue(focused, false);
        }
    }
}
