// Small working replacement for the WpfKb on-screen keyboard: only what VelnoDor calls. A Popup
// (so IsOpen opens and closes it) with one button per letter of the Kurdish Latin alphabet; a
// button raises VirtualKeyPressed with its letter.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace WpfKb.Controls
{
    public class FloatingTouchScreenKeyboard : Popup
    {
        private const string Letters = "a b c ç d e ê f g h i î j k l m n o p q r s ş t u û v w x y z";

        public event Action<string> VirtualKeyPressed;

        public FloatingTouchScreenKeyboard()
        {
            var panel = new WrapPanel { Width = 360, Background = SystemColors.ControlBrush };
            foreach (var letter in Letters.Split(' '))
            {
                // Not focusable, so the focus and the caret stay in the search box.
                var button = new Button { Content = letter, Width = 36, Height = 36, Margin = new Thickness(2), Focusable = false };
                button.Click += (sender, e) => VirtualKeyPressed?.Invoke(letter);
                panel.Children.Add(button);
            }
            Child = panel;
        }
    }
}
