// Stand-in for ReactiveUI.WPF: maps the XAML namespace "http://reactiveui.net" to the ReactiveUI namespace.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://reactiveui.net", "ReactiveUI")]
[assembly: XmlnsPrefix("http://reactiveui.net", "rxui")]
