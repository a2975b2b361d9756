// Stand-in for MaterialDesignThemes.Wpf's PackIcon: a few plain 24x24 glyphs drawn for the kinds in use.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MaterialDesignThemes.Wpf
{
    /// <summary>
    /// Only five kinds exist here, while the real PackIconKind lists thousands of icons; the glyphs
    /// below are simple shapes, not the library's path data.
    /// </summary>
    public enum PackIconKind
    {
        AlertCircleOutline,
        Error,
        InformationOutline,
        Play,
        ViewGrid,
    }

    public class PackIcon : Control
    {
        private const string Ring = "F0 M2,12A10,10 0 1 1 22,12A10,10 0 1 1 2,12Z M4,12A8,8 0 1 0 20,12A8,8 0 1 0 4,12Z ";

        private static readonly Dictionary<PackIconKind, string> Glyphs = new Dictionary<PackIconKind, string>
        {
            { PackIconKind.AlertCircleOutline, Ring + "M11,7H13V13H11Z M11,15H13V17H11Z" },
            { PackIconKind.Error, "F0 M2,12A10,10 0 1 1 22,12A10,10 0 1 1 2,12Z M11,6H13V14H11Z M11,16H13V18H11Z" },
            { PackIconKind.InformationOutline, Ring + "M11,11H13V17H11Z M11,7H13V9H11Z" },
            { PackIconKind.Play, "M8,5V19L19,12Z" },
            { PackIconKind.ViewGrid, "M3,3H11V11H3Z M13,3H21V11H13Z M3,13H11V21H3Z M13,13H21V21H13Z" },
        };

        public static readonly DependencyProperty KindProperty = DependencyProperty.Register(
            nameof(Kind), typeof(PackIconKind), typeof(PackIcon),
            new PropertyMetadata(default(PackIconKind), (d, e) => ((PackIcon)d).UpdateData()));

        private static readonly DependencyPropertyKey DataPropertyKey = DependencyProperty.RegisterReadOnly(
            nameof(Data), typeof(Geometry), typeof(PackIcon), new PropertyMetadata(null));

        public static readonly DependencyProperty DataProperty = DataPropertyKey.DependencyProperty;

        static PackIcon()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PackIcon), new FrameworkPropertyMetadata(typeof(PackIcon)));
        }

        public PackIcon()
        {
            UpdateData();
        }

        public PackIconKind Kind
        {
            get => (PackIconKind)GetValue(KindProperty);
            set => SetValue(KindProperty, value);
        }

        /// <summary>The glyph of Kind; empty for a kind without one.</summary>
        public Geometry Data => (Geometry)GetValue(DataProperty);

        private void UpdateData()
        {
            SetValue(DataPropertyKey, Glyphs.TryGetValue(Kind, out var glyph) ? Geometry.Parse(glyph) : Geometry.Empty);
        }
    }
}
