// Stand-in for the Prism library: the XAML namespace http://prismlibrary.com/.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Unity")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Mvvm")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Xaml")]
[assembly: XmlnsPrefix("http://prismlibrary.com/", "prism")]
