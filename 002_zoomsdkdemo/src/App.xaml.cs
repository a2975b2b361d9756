using System;
using System.IO;
using System.Windows;

namespace zoom_sdk_demo
{
    public partial class App : Application
    {
        public App()
        {
            // MainWindow maps the page's folder "fenravan" by a relative path, and an invite link
            // (the first argument, read by MainWindow) may start the program from another folder.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
        }
    }
}
