/*
 * Draws a padding-free, shadowless frame that stays circular: setting Diameter sets both requested
 * width and height to it and rounds the corners by half of it.
 */
using Xamarin.Forms;

namespace ImmunoTox.Views
{
    public class Circle : Frame
    {
        public Circle()
        {
            Padding = 0;
            HasShadow = false;
            // Centering keeps the parent layout from stretching the frame past its requested
            // square size.
            HorizontalOptions = LayoutOptions.Center;
            VerticalOptions = LayoutOptions.Center;
        }

        public static readonly BindableProperty DiameterProperty =
           BindableProperty.Create("Diameter", typeof(int), typeof(Circle), 0, BindingMode.OneWay, propertyChanged: UpdateSize);

        public int Diameter
        {
            get { return (int)GetValue(DiameterProperty); }
            set { SetValue(DiameterProperty, value); }
        }

        static void UpdateSize(BindableObject bindable, object oldValue, object newValue)
        {
            var c = bindable as Circle;
            var value = (int)newValue;

            c.HeightRequest = value;
            c.WidthRequest = value;
            // Integer division rounds odd sizes down: a Diameter of 25 gives a corner radius of
            // 12.
            c.CornerRadius = value / 2;
        }
    }
}
