/*
 * Holds a Material Design pack icon kind together with a Layout in two settable properties, with
 * no logic of its own.
 */
using Microsoft.AppCenter.Crashes;
using NLog;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System.Timers;
using ZendaRo.Util;
using ZendaRo.ViewModels.Components;
using ZendaRo.Views.Components;
using ZendaRo.Models;
using System.Runtime.CompilerServices;
using MaterialDesignThemes.Wpf;

namespace ZendaRo.ViewModels.Pages
{
    public class LayoutSelectionItem
    {
        public MaterialDesignThemes.Wpf.PackIconKind IconKind { get; set; }
        public Layout Layout { get; set; }
    }
}
