// Stand-in for Xamarin.CommunityToolkit: XCT.Init, the TouchEffect attached command (a tap on the element runs it;
// the device calls TouchEffect.Tap) and the CornerRadiusEffect attached corner radius (kept, not drawn).
using System.Windows.Input;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.Effects")]

namespace Xamarin.CommunityToolkit.Helpers
{
    public static class XCT
    {
        public static void Init() { }
    }
}

namespace Xamarin.CommunityToolkit.Effects
{
    public static class TouchEffect
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(TouchEffect), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.CreateAttached("CommandParameter", typeof(object), typeof(TouchEffect), null);

        public static ICommand GetCommand(BindableObject bindable) => (ICommand)bindable.GetValue(CommandProperty);
        public static void SetCommand(BindableObject bindable, ICommand value) => bindable.SetValue(CommandProperty, value);
        public static object GetCommandParameter(BindableObject bindable) => bindable.GetValue(CommandParameterProperty);
        public static void SetCommandParameter(BindableObject bindable, object value) => bindable.SetValue(CommandParameterProperty, value);

        // Stand-in helper for the device: a tap on the element runs its touch command (when it has one, the element
        // is enabled and the command can execute). True when the element has a touch command.
        public static bool Tap(BindableObject element)
        {
            var command = GetCommand(element);
            if (command == null) return false;
            var parameter = GetCommandParameter(element);
            if ((!(element is VisualElement v) || v.IsEnabled) && command.CanExecute(parameter)) command.Execute(parameter);
            return true;
        }
    }

    public static class CornerRadiusEffect
    {
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.CreateAttached("CornerRadius", typeof(CornerRadius), typeof(CornerRadiusEffect), default(CornerRadius));

        public static CornerRadius GetCornerRadius(BindableObject bindable) => (CornerRadius)bindable.GetValue(CornerRadiusProperty);
        public static void SetCornerRadius(BindableObject bindable, CornerRadius value) => bindable.SetValue(CornerRadiusProperty, value);
    }
}

// Namespaces the app's files import without using anything from them.
namespace Xamarin.CommunityToolkit.UI.Views { internal static class Imported { } }
namespace Xamarin.CommunityToolkit.Extensions { internal static class Imported { } }
namespace Xamarin.CommunityToolkit.ObjectModel { internal static class Imported { } }
