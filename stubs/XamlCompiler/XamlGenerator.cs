// Stands in for the phone SDK's markup compiler; it is not the app. For each .xaml that the project lists
// as an AdditionalFile it gives the x:Class what the SDK's generated *.g.cs gives it: an internal field for
// each x:Name element and InitializeComponent(), which loads the .xaml and fills the fields with FindName.
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;

namespace XamlCompiler
{
    [Generator]
    public class XamlGenerator : IIncrementalGenerator
    {
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        public void Initialize(IncrementalGeneratorInitializationContext context)
        {
            var views = context.AdditionalTextsProvider.Where(file => file.Path.EndsWith(".xaml"));
            var assembly = context.CompilationProvider.Select((compilation, _) => compilation.AssemblyName);
            context.RegisterSourceOutput(views.Combine(assembly), (output, view) =>
            {
                var file = Path.GetFileName(view.Left.Path);
                var root = XElement.Parse(view.Left.GetText().ToString());
                var fullName = root.Attribute(X + "Class").Value;
                var dot = fullName.LastIndexOf('.');
                var named = root.Descendants().Where(element => element.Attribute(X + "Name") != null)
                    .Select(element => (Type: TypeOf(element.Name), Name: element.Attribute(X + "Name").Value)).ToList();

                var code = new StringBuilder();
                code.AppendLine($"namespace {fullName.Substring(0, dot)}");
                code.AppendLine("{");
                code.AppendLine($"    public partial class {fullName.Substring(dot + 1)}");
                code.AppendLine("    {");
                foreach (var (type, name) in named)
                    code.AppendLine($"        internal {type} {name};");
                code.AppendLine("        private bool _contentLoaded;");
                code.AppendLine("        public void InitializeComponent()");
                code.AppendLine("        {");
                code.AppendLine("            if (_contentLoaded) return;");
                code.AppendLine("            _contentLoaded = true;");
                code.AppendLine($"            global::System.Windows.Application.LoadComponent(this, new global::System.Uri(\"/{view.Right};component/{file}\", global::System.UriKind.Relative));");
                foreach (var (type, name) in named)
                    code.AppendLine($"            this.{name} = ({type})this.FindName(\"{name}\");");
                code.AppendLine("        }");
                code.AppendLine("    }");
                code.AppendLine("}");
                output.AddSource(file + ".g.cs", code.ToString());
            });
        }

        // The default xmlns holds the controls; a clr-namespace: prefix names its namespace.
        static string TypeOf(XName name)
        {
            var space = name.NamespaceName;
            space = space.StartsWith("clr-namespace:") ? space.Substring(14).Split(';')[0] : "System.Windows.Controls";
            return "global::" + space + "." + name.LocalName;
        }
    }
}
