// Plain stand-in of the Silverlight runtime (System.Windows...): what App and MainPage use, run by a host; nothing renders.
using System.Collections;
using System.Collections.Concurrent;
using System.Reflection;
using System.Xml.Linq;
using System.Windows.Data;
using System.Windows.Threading;

namespace System.Windows
{
    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }
        public SilverlightHost Host { get; } = new SilverlightHost();
        public FrameworkElement RootVisual { get; set; }
        public Dictionary<object, object> Resources { get; } = new();
        public IList ApplicationLifetimeObjects { get; } = new List<object>();

        public event EventHandler<StartupEventArgs> Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        // Reads "/Assembly;component/Path.xaml", embedded in that assembly, onto the component.
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(";component/");
            using Stream xaml = Assembly.Load(parts[0]).GetManifestResourceStream(parts[0] + "." + parts[1].Replace('/', '.'));
            XamlReader.Load(XElement.Load(xaml), component, null, null);
        }

        // The host's part: Startup is raised from the dispatcher, Exit when the page goes.
        public void Start() => Deployment.Current.Dispatcher.BeginInvoke(() => Startup?.Invoke(this, new StartupEventArgs()));
        public void Stop() => Exit?.Invoke(this, EventArgs.Empty);
        internal void OnUnhandledException(ApplicationUnhandledExceptionEventArgs e) => UnhandledException?.Invoke(this, e);
    }

    public sealed class SilverlightHost
    {
        public Uri Source { get; set; }
    }

    public class StartupEventArgs : EventArgs
    {
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            ExceptionObject = ex;
            Handled = handled;
        }

        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public sealed class Deployment
    {
        public static Deployment Current { get; } = new Deployment();
        public Dispatcher Dispatcher { get; } = new Dispatcher();
    }

    public class FrameworkElement
    {
        private object dataContext;
        private readonly Dictionary<string, Binding> bindings = new();
        internal Dictionary<string, object> NameScope;

        public string Name { get; set; }
        public FrameworkElement Parent { get; internal set; }
        public Dictionary<object, object> Resources { get; } = new();

        // Inherited from the parent while the element has none of its own.
        public object DataContext
        {
            get => dataContext ?? Parent?.DataContext;
            set => dataContext = value;
        }

        // Looks the name up in the scope of the XAML (or template) this element was built from.
        public object FindName(string name)
        {
            for (FrameworkElement element = this; element != null; element = element.Parent)
            {
                if (element.NameScope != null)
                {
                    return element.NameScope.GetValueOrDefault(name);
                }
            }
            return null;
        }

        public Binding GetBinding(string property) => bindings.GetValueOrDefault(property);
        internal void SetBinding(string property, Binding binding) => bindings[property] = binding;

        protected object GetBound(string property, object local) => bindings.TryGetValue(property, out Binding binding) ? binding.Read(this) : local;

        protected bool SetBound(string property, object value)
        {
            if (!bindings.TryGetValue(property, out Binding binding))
            {
                return false;
            }
            binding.Write(this, value);
            return true;
        }

        internal virtual void AddChild(FrameworkElement child) => throw new InvalidOperationException(GetType().Name + " takes no content.");
    }

    public class DataTemplate
    {
        internal XElement Content;

        public FrameworkElement LoadContent() => (FrameworkElement)XamlReader.Load(Content, null, null, null);
    }

    // A small XAML reader for what App.xaml and MainPage.xaml hold.
    internal static class XamlReader
    {
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly Dictionary<string, string[]> ClrNamespaces = new()
        {
            ["http://schemas.microsoft.com/winfx/2006/xaml/presentation"] = new[] { "System.Windows", "System.Windows.Controls" },
            ["http://schemas.telerik.com/2008/xaml/presentation"] = new[] { "Telerik.Windows.Controls" },
        };

        // Builds the element onto instance, or a new object; x:Names go into the scope of the root.
        internal static object Load(XElement element, object instance, FrameworkElement parent, Dictionary<string, object> names)
        {
            instance ??= Activator.CreateInstance(ClrNamespaces[element.Name.NamespaceName]
                .Select(ns => typeof(XamlReader).Assembly.GetType(ns + "." + element.Name.LocalName)).First(type => type != null));
            FrameworkElement frameworkElement = instance as FrameworkElement;
            if (frameworkElement != null)
            {
                frameworkElement.Parent = parent;
                names ??= frameworkElement.NameScope = new();
            }
            foreach (XAttribute attribute in element.Attributes())
            {
                if (attribute.Name == X + "Name")
                {
                    (names ??= new())[attribute.Value] = instance;
                    if (frameworkElement != null)
                    {
                        frameworkElement.Name = attribute.Value;
                    }
                    continue;
                }
                PropertyInfo property = instance.GetType().GetProperty(attribute.Name.LocalName);
                // x: and xmlns attributes, and those that only lay out (Background, Margin, Grid.Row), have no property here.
                if (property == null || attribute.IsNamespaceDeclaration || attribute.Name.Namespace == X)
                {
                    continue;
                }
                string value = attribute.Value;
                if (value.StartsWith("{Binding"))
                {
                    frameworkElement.SetBinding(property.Name, ParseBinding(value));
                }
                else
                {
                    property.SetValue(instance, value.StartsWith("{StaticResource ") ? FindResource(parent, value[16..^1]) : Convert(property.PropertyType, value));
                }
            }
            foreach (XElement child in element.Elements())
            {
                string[] propertyElement = child.Name.LocalName.Split('.');
                if (instance is DataTemplate template)
                {
                    // Kept as it is, and built by LoadContent.
                    template.Content = child;
                }
                else if (propertyElement.Length == 2)
                {
                    object collection = instance.GetType().GetProperty(propertyElement[1]).GetValue(instance);
                    foreach (XElement item in child.Elements())
                    {
                        object value = Load(item, null, frameworkElement, names);
                        if (collection is IDictionary resources)
                        {
                            // x:Name counts as the key, as in Silverlight.
                            resources[(string)item.Attribute(X + "Key") ?? (string)item.Attribute(X + "Name")] = value;
                        }
                        else
                        {
                            ((IList)collection).Add(value);
                        }
                    }
                }
                else
                {
                    frameworkElement.AddChild((FrameworkElement)Load(child, null, frameworkElement, names));
                }
            }
            return instance;
        }

        /// <summary>
        /// Only enums are converted; any other property type gets the raw string, so SetValue
        /// throws. Silverlight's XAML parser converts attribute text to numbers, booleans and other
        /// types through type converters.
        /// </summary>
        private static object Convert(Type type, string value) => type.IsEnum ? Enum.Parse(type, value) : value;

        private static object FindResource(FrameworkElement from, string key)
        {
            for (; from != null; from = from.Parent)
            {
                if (from.Resources.TryGetValue(key, out object resource))
                {
                    return resource;
                }
            }
            return Application.Current.Resources[key];
        }

        // {Binding Path, Name=Value, ...}
        private static Binding ParseBinding(string text)
        {
            var binding = new Binding();
            foreach (string part in text[9..^1].Split(','))
            {
                string[] pair = part.Trim().Split('=');
                PropertyInfo property = typeof(Binding).GetProperty(pair.Length == 1 ? "Path" : pair[0]);
                property.SetValue(binding, Convert(property.PropertyType, pair[^1]));
            }
            return binding;
        }
    }
}

namespace System.Windows.Threading
{
    // The UI thread's queue: BeginInvoke only queues; the host runs the queue until idle.
    public sealed class Dispatcher
    {
        private readonly BlockingCollection<Action> queue = new();
        private int outstanding;

        /// <summary>
        /// Returns nothing, unlike Silverlight's Dispatcher.BeginInvoke, which returns a
        /// DispatcherOperation.
        /// </summary>
        public void BeginInvoke(Action work) => queue.Add(work);

        // Work off the UI thread (a load) is outstanding until the completion it queues runs, so that Run never
        // waits on a completion that it has already taken.
        internal void BeginOutstanding() => Interlocked.Increment(ref outstanding);

        internal void EndOutstanding(Action completion) => queue.Add(() =>
        {
            Interlocked.Decrement(ref outstanding);
            completion();
        });

        // Runs queued work until nothing is queued and nothing is outstanding. An exception that escapes
        // the work goes to Application.UnhandledException, and leaves the run only when not handled there.
        public void Run()
        {
            // Silverlight's Dispatcher has no Run. Here the take blocks only while a load is
            // outstanding; otherwise it waits zero milliseconds, so the loop ends as soon as the
            // queue is empty.
            while (queue.TryTake(out Action work, Volatile.Read(ref outstanding) > 0 ? Timeout.Infinite : 0))
            {
                try
                {
                    work();
                }
                catch (Exception e)
                {
                    var args = new ApplicationUnhandledExceptionEventArgs(e, false);
                    Application.Current?.OnUnhandledException(args);
                    if (!args.Handled)
                    {
                        throw;
                    }
                }
            }
        }
    }
}

namespace System.Windows.Controls
{
    public class UserControl : FrameworkElement
    {
        public FrameworkElement Content { get; set; }
        internal override void AddChild(FrameworkElement child) => Content = child;
    }

    public class Panel : FrameworkElement
    {
        public List<FrameworkElement> Children { get; } = new();
        internal override void AddChild(FrameworkElement child) => Children.Add(child);
    }

    public class Grid : Panel
    {
        public List<RowDefinition> RowDefinitions { get; } = new();
    }

    public class RowDefinition
    {
    }

    public class StackPanel : Panel
    {
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class TextBox : FrameworkElement
    {
        private string text;

        public string Text
        {
            get => GetBound(nameof(Text), text)?.ToString();
            set
            {
                // Writes the bound source at once. Silverlight's TextBox updates a TwoWay source
                // only when it loses focus. Under a OneWay or OneTime binding this stub drops the
                // value, and Text keeps showing the source. Silverlight would instead replace the
                // binding with the local value.
                if (!SetBound(nameof(Text), value))
                {
                    text = value;
                }
            }
        }
    }
}

namespace System.Windows.Data
{
    public enum BindingMode
    {
        OneWay,
        OneTime,
        TwoWay,
    }

    // Reads the property named by Path of the DataContext, or of the element named by ElementName.
    public class Binding
    {
        public string Path { get; set; }
        public BindingMode Mode { get; set; }
        public string ElementName { get; set; }

        private object Source(FrameworkElement target) => ElementName == null ? target.DataContext : target.FindName(ElementName);

        internal object Read(FrameworkElement target)
        {
            object source = Source(target);
            // Path must name one property of the source. Dotted paths are not followed, and a
            // missing property throws NullReferenceException. Silverlight follows dotted paths and
            // leaves a failed binding silently unset.
            return source?.GetType().GetProperty(Path).GetValue(source);
        }

        internal void Write(FrameworkElement target, object value)
        {
            object source = Source(target);
            if (Mode != BindingMode.TwoWay || source == null)
            {
                return;
            }
            try
            {
                source.GetType().GetProperty(Path).SetValue(source, value);
            }
            catch (TargetInvocationException)
            {
                // Without ValidatesOnExceptions the binding swallows what the setter threw; the source keeps its value.
            }
        }
    }
}

namespace System.Windows.Browser
{
    // The page's script bridge: the browser's script console is standard error; nothing evaluates the script.
    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new HtmlWindow();
    }

    public sealed class HtmlWindow
    {
        public object Eval(string code)
        {
            Console.Error.WriteLine(code);
            return null;
        }
    }
}
