/*
 * Stores a colour as an attached property and copies it onto a window's drop shadow. Setting it on
 * a Window adds a Loaded handler that applies the template, finds the Border named shadowBorder
 * and, if its effect is a DropShadowEffect, sets that effect's colour. Other targets are ignored.
 */
namespace TorlaVex.Tool.Controls;

public static class DialogShadowColorSetter
{
    public static System.Windows.Media.Color GetShadowColor(System.Windows.DependencyObject obj) => (System.Windows.Media.Color)obj.GetValue(ShadowColorProperty);
    public static void SetShadowColor(System.Windows.DependencyObject obj, System.Windows.Media.Color value) => obj.SetValue(ShadowColorProperty, value);

    public static readonly System.Windows.DependencyProperty ShadowColorProperty =
        System.Windows.DependencyProperty.RegisterAttached("ShadowColor", typeof(System.Windows.Media.Color), typeof(DialogShadowColorSetter),
            new System.Windows.UIPropertyMetadata(default(System.Windows.Media.Color), ShadowColorChangedCallback));

    public static void ShadowColorChangedCallback(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
    {
        if (sender is System.Windows.Window window)
        {
            // Each change adds another handler, and the colour is read when Loaded fires, so the
            // latest value wins. A change made after loading waits until Loaded fires again.
            window.Loaded += (o, args) =>
            {
                if (window.Template == null)
                {
                    return;
                }

                // Makes sure template parts exist before FindName searches them.
                window.ApplyTemplate();

                // Nothing changes if no element has this name, it is not a Border, or it has no
                // drop shadow effect.
                if (window.Template.FindName("shadowBorder", window) is System.Windows.Controls.Border shadow)
                {
                    if (shadow.Effect is System.Windows.Media.Effects.DropShadowEffect effect)
                    {
                        effect.Color = GetShadowColor(window);
                    }
                }
            };
        }
    }
}
