// Stand-in for Xamarin.Forms: controls (Label, Span, Button, Image, Entry, SearchBar, Picker, Switch, RadioButton...), menu/toolbar items, gestures.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace Xamarin.Forms
{
    internal static class BP
    {
        public static BindableProperty Of<T>(string name, Type owner, object def = null, BindingMode mode = BindingMode.OneWay, BindableProperty.BindingPropertyChangedDelegate changed = null) =>
            BindableProperty.Create(name, typeof(T), owner, def, mode, propertyChanged: changed);
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string oldTextValue, string newTextValue) { OldTextValue = oldTextValue; NewTextValue = newTextValue; }
        public string OldTextValue { get; }
        public string NewTextValue { get; }
    }
    public class ToggledEventArgs : EventArgs { public ToggledEventArgs(bool value) { Value = value; } public bool Value { get; } }
    public class CheckedChangedEventArgs : EventArgs { public CheckedChangedEventArgs(bool value) { Value = value; } public bool Value { get; } }
    public class TappedEventArgs : EventArgs { public TappedEventArgs(object parameter) { Parameter = parameter; } public object Parameter { get; } }

    [ContentProperty("Text")]
    public class Label : View
    {
        public static readonly BindableProperty TextProperty = BP.Of<string>(nameof(Text), typeof(Label));
        public static readonly BindableProperty FormattedTextProperty = BP.Of<FormattedString>(nameof(FormattedText), typeof(Label), null, BindingMode.OneWay, (b, o, n) =>
        {
            var l = (Label)b;
            if (o is FormattedString os && os.Parent == l) os.Parent = null;
            if (n is FormattedString ns) ns.Parent = l;
        });
        public static readonly BindableProperty TextColorProperty = BP.Of<Color>(nameof(TextColor), typeof(Label), Color.Default);
        public static readonly BindableProperty FontFamilyProperty = BP.Of<string>(nameof(FontFamily), typeof(Label));
        public static readonly BindableProperty FontSizeProperty = BP.Of<double>(nameof(FontSize), typeof(Label), 14.0);
        public static readonly BindableProperty FontAttributesProperty = BP.Of<FontAttributes>(nameof(FontAttributes), typeof(Label), FontAttributes.None);
        public static readonly BindableProperty HorizontalTextAlignmentProperty = BP.Of<TextAlignment>(nameof(HorizontalTextAlignment), typeof(Label), TextAlignment.Start);
        public static readonly BindableProperty VerticalTextAlignmentProperty = BP.Of<TextAlignment>(nameof(VerticalTextAlignment), typeof(Label), TextAlignment.Start);
        public static readonly BindableProperty LineBreakModeProperty = BP.Of<LineBreakMode>(nameof(LineBreakMode), typeof(Label), LineBreakMode.WordWrap);
        public static readonly BindableProperty MaxLinesProperty = BP.Of<int>(nameof(MaxLines), typeof(Label), -1);
        public static readonly BindableProperty LineHeightProperty = BP.Of<double>(nameof(LineHeight), typeof(Label), -1.0);
        public static readonly BindableProperty TextTransformProperty = BP.Of<TextTransform>(nameof(TextTransform), typeof(Label), TextTransform.Default);
        public static readonly BindableProperty TextTypeProperty = BP.Of<TextType>(nameof(TextType), typeof(Label), TextType.Text);
        public static readonly BindableProperty TextDecorationsProperty = BP.Of<TextDecorations>(nameof(TextDecorations), typeof(Label), TextDecorations.None);
        public static readonly BindableProperty CharacterSpacingProperty = BP.Of<double>(nameof(CharacterSpacing), typeof(Label), 0.0);
        public static readonly BindableProperty PaddingProperty = BP.Of<Thickness>(nameof(Padding), typeof(Label), default(Thickness));

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public FormattedString FormattedText { get => (FormattedString)GetValue(FormattedTextProperty); set => SetValue(FormattedTextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
        public TextAlignment VerticalTextAlignment { get => (TextAlignment)GetValue(VerticalTextAlignmentProperty); set => SetValue(VerticalTextAlignmentProperty, value); }
        public LineBreakMode LineBreakMode { get => (LineBreakMode)GetValue(LineBreakModeProperty); set => SetValue(LineBreakModeProperty, value); }
        public int MaxLines { get => (int)GetValue(MaxLinesProperty); set => SetValue(MaxLinesProperty, value); }
        public double LineHeight { get => (double)GetValue(LineHeightProperty); set => SetValue(LineHeightProperty, value); }
        public TextTransform TextTransform { get => (TextTransform)GetValue(TextTransformProperty); set => SetValue(TextTransformProperty, value); }
        public TextType TextType { get => (TextType)GetValue(TextTypeProperty); set => SetValue(TextTypeProperty, value); }
        public TextDecorations TextDecorations { get => (TextDecorations)GetValue(TextDecorationsProperty); set => SetValue(TextDecorationsProperty, value); }
        public double CharacterSpacing { get => (double)GetValue(CharacterSpacingProperty); set => SetValue(CharacterSpacingProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }

        internal override IEnumerable<Element> ContextChildren => FormattedText == null ? base.ContextChildren : base.ContextChildren.Append(FormattedText);
    }

    [ContentProperty("Spans")]
    public class FormattedString : Element
    {
        public FormattedString()
        {
            Spans = new HookList<Span>((s, i) => s.Parent = this, s => { if (s.Parent == this) s.Parent = null; });
        }
        public IList<Span> Spans { get; }
        internal override IEnumerable<Element> ContextChildren => Spans;
        public override string ToString() => string.Concat(Spans.Select(s => s.Text));
        public static implicit operator FormattedString(string text) => new FormattedString { Spans = { new Span { Text = text } } };
        public static explicit operator string(FormattedString formatted) => formatted?.ToString();
    }

    [ContentProperty("Text")]
    public class Span : Element
    {
        public static readonly BindableProperty TextProperty = BP.Of<string>(nameof(Text), typeof(Span), "");
        public static readonly BindableProperty TextColorProperty = BP.Of<Color>(nameof(TextColor), typeof(Span), Color.Default);
        public static readonly BindableProperty BackgroundColorProperty = BP.Of<Color>(nameof(BackgroundColor), typeof(Span), Color.Default);
        public static readonly BindableProperty FontFamilyProperty = BP.Of<string>(nameof(FontFamily), typeof(Span));
        public static readonly BindableProperty FontSizeProperty = BP.Of<double>(nameof(FontSize), typeof(Span), 14.0);
        public static readonly BindableProperty FontAttributesProperty = BP.Of<FontAttributes>(nameof(FontAttributes), typeof(Span), FontAttributes.None);
        public static readonly BindableProperty TextDecorationsProperty = BP.Of<TextDecorations>(nameof(TextDecorations), typeof(Span), TextDecorations.None);
        public static readonly BindableProperty LineHeightProperty = BP.Of<double>(nameof(LineHeight), typeof(Span), -1.0);
        public static readonly BindableProperty StyleProperty = BP.Of<Style>(nameof(Style), typeof(Span));
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public TextDecorations TextDecorations { get => (TextDecorations)GetValue(TextDecorationsProperty); set => SetValue(TextDecorationsProperty, value); }
        public double LineHeight { get => (double)GetValue(LineHeightProperty); set => SetValue(LineHeightProperty, value); }
        public Style Style { get => (Style)GetValue(StyleProperty); set => SetValue(StyleProperty, value); }

        IList<IGestureRecognizer> gestures;
        public IList<IGestureRecognizer> GestureRecognizers => gestures ?? (gestures = new HookList<IGestureRecognizer>((g, i) => { if (g is Element e) e.Parent = this; }, null));
        internal override IEnumerable<Element> ContextChildren => gestures?.OfType<Element>() ?? Enumerable.Empty<Element>();
    }

    public class Button : View
    {
        public static readonly BindableProperty TextProperty = BP.Of<string>(nameof(Text), typeof(Button));
        public static readonly BindableProperty CommandProperty = BP.Of<ICommand>(nameof(Command), typeof(Button), null, BindingMode.OneWay, (b, o, n) => ((Button)b).commandState.Set((ICommand)n, b));
        public static readonly BindableProperty CommandParameterProperty = BP.Of<object>(nameof(CommandParameter), typeof(Button), null, BindingMode.OneWay, (b, o, n) => ((Button)b).commandState.Refresh(b));
        public static readonly BindableProperty TextColorProperty = BP.Of<Color>(nameof(TextColor), typeof(Button), Color.Default);
        public static readonly BindableProperty BorderColorProperty = BP.Of<Color>(nameof(BorderColor), typeof(Button), Color.Default);
        public static readonly BindableProperty BorderWidthProperty = BP.Of<double>(nameof(BorderWidth), typeof(Button), -1.0);
        public static readonly BindableProperty CornerRadiusProperty = BP.Of<int>(nameof(CornerRadius), typeof(Button), -1);
        public static readonly BindableProperty FontFamilyProperty = BP.Of<string>(nameof(FontFamily), typeof(Button));
        public static readonly BindableProperty FontSizeProperty = BP.Of<double>(nameof(FontSize), typeof(Button), 14.0);
        public static readonly BindableProperty FontAttributesProperty = BP.Of<FontAttributes>(nameof(FontAttributes), typeof(Button), FontAttributes.None);
        public static readonly BindableProperty ImageSourceProperty = BP.Of<ImageSource>(nameof(ImageSource), typeof(Button));
        public static readonly BindableProperty PaddingProperty = BP.Of<Thickness>(nameof(Padding), typeof(Button), default(Thickness));
        public static readonly BindableProperty TextTransformProperty = BP.Of<TextTransform>(nameof(TextTransform), typeof(Button), TextTransform.Default);
        public static readonly BindableProperty CharacterSpacingProperty = BP.Of<double>(nameof(CharacterSpacing), typeof(Button), 0.0);

        internal readonly CommandState commandState = new CommandState();
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public double BorderWidth { get => (double)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }
        public int CornerRadius { get => (int)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public ImageSource ImageSource { get => (ImageSource)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public TextTransform TextTransform { get => (TextTransform)GetValue(TextTransformProperty); set => SetValue(TextTransformProperty, value); }
        public double CharacterSpacing { get => (double)GetValue(CharacterSpacingProperty); set => SetValue(CharacterSpacingProperty, value); }
        protected internal override bool IsEnabledCore => commandState.CanExecute;

        public event EventHandler Clicked;
        public event EventHandler Pressed;
        public event EventHandler Released;

        // Stand-in helper: the device taps the button.
        public void SendClicked()
        {
            if (!IsEnabled) return;
            // One call here raises Pressed, runs the command, then raises Clicked and Released; in
            // Xamarin.Forms SendClicked runs the command and raises only Clicked, while Pressed
            // and Released come from separate SendPressed and SendReleased calls.
            Pressed?.Invoke(this, EventArgs.Empty);
            var c = Command;
            if (c != null && c.CanExecute(CommandParameter)) c.Execute(CommandParameter);
            Clicked?.Invoke(this, EventArgs.Empty);
            Released?.Invoke(this, EventArgs.Empty);
        }
    }

    // Tracks a command's CanExecute for controls whose IsEnabled follows it.
    internal sealed class CommandState
    {
        ICommand command;
        EventHandler handler;
        public bool CanExecute { get; private set; } = true;

        public void Set(ICommand c, BindableObject owner)
        {
            if (command != null) command.CanExecuteChanged -= handler;
            command = c;
            handler = (s, e) => Refresh(owner);
            if (command != null) command.CanExecuteChanged += handler;
            Refresh(owner);
        }

        public void Refresh(BindableObject owner)
        {
            var param = owner.GetValue(owner is Button ? Button.CommandParameterProperty : ImageButton.CommandParameterProperty);
            var v = command == null || command.CanExecute(param);
            if (v == CanExecute) return;
            CanExecute = v;
            owner.RaisePropertyChanged(nameof(VisualElement.IsEnabled));
        }
    }

    public class ImageButton : View
    {
        public static readonly BindableProperty SourceProperty = BP.Of<ImageSource>(nameof(Source), typeof(ImageButton));
        public static readonly BindableProperty CommandProperty = BP.Of<ICommand>(nameof(Command), typeof(ImageButton), null, BindingMode.OneWay, (b, o, n) => ((ImageButton)b).commandState.Set((ICommand)n, b));
        public static readonly BindableProperty CommandParameterProperty = BP.Of<object>(nameof(CommandParameter), typeof(ImageButton), null, BindingMode.OneWay, (b, o, n) => ((ImageButton)b).commandState.Refresh(b));
        public static readonly BindableProperty AspectProperty = BP.Of<Aspect>(nameof(Aspect), typeof(ImageButton), Aspect.AspectFit);
        public static readonly BindableProperty CornerRadiusProperty = BP.Of<int>(nameof(CornerRadius), typeof(ImageButton), 0);
        public static readonly BindableProperty BorderColorProperty = BP.Of<Color>(nameof(BorderColor), typeof(ImageButton), Color.Default);
        public static readonly BindableProperty BorderWidthProperty = BP.Of<double>(nameof(BorderWidth), typeof(ImageButton), -1.0);
        public static readonly BindableProperty PaddingProperty = BP.Of<Thickness>(nameof(Padding), typeof(ImageButton), default(Thickness));
        internal readonly CommandState commandState = new CommandState();
        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public Aspect Aspect { get => (Aspect)GetValue(AspectProperty); set => SetValue(AspectProperty, value); }
        public int CornerRadius { get => (int)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public double BorderWidth { get => (double)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        protected internal override bool IsEnabledCore => commandState.CanExecute;
        public event EventHandler Clicked;

        public void SendClicked()
        {
            if (!IsEnabled) return;
            var c = Command;
            if (c != null && c.CanExecute(CommandParameter)) c.Execute(CommandParameter);
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Image : View
    {
        public static readonly BindableProperty SourceProperty = BP.Of<ImageSource>(nameof(Source), typeof(Image), null, BindingMode.OneWay, (b, o, n) =>
        {
            if (o is ImageSource os && os.Parent == b) os.Parent = null;
            if (n is ImageSource ns) ns.Parent = (Element)b;
        });
        public static readonly BindableProperty AspectProperty = BP.Of<Aspect>(nameof(Aspect), typeof(Image), Aspect.AspectFit);
        public static readonly BindableProperty IsOpaqueProperty = BP.Of<bool>(nameof(IsOpaque), typeof(Image), false);
        public static readonly BindableProperty IsLoadingProperty = BP.Of<bool>(nameof(IsLoading), typeof(Image), false);
        public static readonly BindableProperty IsAnimationPlayingProperty = BP.Of<bool>(nameof(IsAnimationPlaying), typeof(Image), false);
        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public Aspect Aspect { get => (Aspect)GetValue(AspectProperty); set => SetValue(AspectProperty, value); }
        public bool IsOpaque { get => (bool)GetValue(IsOpaqueProperty); set => SetValue(IsOpaqueProperty, value); }
        public bool IsLoading => (bool)GetValue(IsLoadingProperty);
        public bool IsAnimationPlaying { get => (bool)GetValue(IsAnimationPlayingProperty); set => SetValue(IsAnimationPlayingProperty, value); }
    }

    public class InputView : View
    {
        public static readonly BindableProperty TextProperty = BP.Of<string>(nameof(Text), typeof(InputView), null, BindingMode.TwoWay,
            (b, o, n) => ((InputView)b).TextChanged?.Invoke(b, new TextChangedEventArgs((string)o, (string)n)));
        public static readonly BindableProperty KeyboardProperty = BP.Of<Keyboard>(nameof(Keyboard), typeof(InputView), Keyboard.Default);
        public static readonly BindableProperty IsSpellCheckEnabledProperty = BP.Of<bool>(nameof(IsSpellCheckEnabled), typeof(InputView), true);
        public static readonly BindableProperty MaxLengthProperty = BP.Of<int>(nameof(MaxLength), typeof(InputView), int.MaxValue);
        public static readonly BindableProperty IsReadOnlyProperty = BP.Of<bool>(nameof(IsReadOnly), typeof(InputView), false);
        public static readonly BindableProperty PlaceholderProperty = BP.Of<string>(nameof(Placeholder), typeof(InputView));
        public static readonly BindableProperty PlaceholderColorProperty = BP.Of<Color>(nameof(PlaceholderColor), typeof(InputView), Color.Default);
        public static readonly BindableProperty TextColorProperty = BP.Of<Color>(nameof(TextColor), typeof(InputView), Color.Default);
        public static readonly BindableProperty TextTransformProperty = BP.Of<TextTransform>(nameof(TextTransform), typeof(InputView), TextTransform.Default);
        public static readonly BindableProperty CharacterSpacingProperty = BP.Of<double>(nameof(CharacterSpacing), typeof(InputView), 0.0);
        public static readonly BindableProperty FontFamilyProperty = BP.Of<string>(nameof(FontFamily), typeof(InputView));
        public static readonly BindableProperty FontSizeProperty = BP.Of<double>(nameof(FontSize), typeof(InputView), 14.0);
        public static readonly BindableProperty FontAttributesProperty = BP.Of<FontAttributes>(nameof(FontAttributes), typeof(InputView), FontAttributes.None);
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Keyboard Keyboard { get => (Keyboard)GetValue(KeyboardProperty); set => SetValue(KeyboardProperty, value); }
        public bool IsSpellCheckEnabled { get => (bool)GetValue(IsSpellCheckEnabledProperty); set => SetValue(IsSpellCheckEnabledProperty, value); }
        public int MaxLength { get => (int)GetValue(MaxLengthProperty); set => SetValue(MaxLengthProperty, value); }
        public bool IsReadOnly { get => (bool)GetValue(IsReadOnlyProperty); set => SetValue(IsReadOnlyProperty, value); }
        public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
        public Color PlaceholderColor { get => (Color)GetValue(PlaceholderColorProperty); set => SetValue(PlaceholderColorProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public TextTransform TextTransform { get => (TextTransform)GetValue(TextTransformProperty); set => SetValue(TextTransformProperty, value); }
        public double CharacterSpacing { get => (double)GetValue(CharacterSpacingProperty); set => SetValue(CharacterSpacingProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public event EventHandler<TextChangedEventArgs> TextChanged;
    }

    public class Entry : InputView
    {
        public static readonly BindableProperty IsPasswordProperty = BP.Of<bool>(nameof(IsPassword), typeof(Entry), false);
        public static readonly BindableProperty ReturnTypeProperty = BP.Of<ReturnType>(nameof(ReturnType), typeof(Entry), ReturnType.Default);
        public static readonly BindableProperty ReturnCommandProperty = BP.Of<ICommand>(nameof(ReturnCommand), typeof(Entry));
        public static readonly BindableProperty ReturnCommandParameterProperty = BP.Of<object>(nameof(ReturnCommandParameter), typeof(Entry));
        public static readonly BindableProperty HorizontalTextAlignmentProperty = BP.Of<TextAlignment>(nameof(HorizontalTextAlignment), typeof(Entry), TextAlignment.Start);
        public static readonly BindableProperty VerticalTextAlignmentProperty = BP.Of<TextAlignment>(nameof(VerticalTextAlignment), typeof(Entry), TextAlignment.Center);
        public static readonly BindableProperty ClearButtonVisibilityProperty = BP.Of<ClearButtonVisibility>(nameof(ClearButtonVisibility), typeof(Entry), ClearButtonVisibility.Never);
        public static readonly BindableProperty IsTextPredictionEnabledProperty = BP.Of<bool>(nameof(IsTextPredictionEnabled), typeof(Entry), true);
        /// <summary>
        /// Nothing keeps CursorPosition or SelectionLength at zero or above in this stub, so a
        /// negative value is stored; Xamarin.Forms rejects a negative value for either with an
        /// exception.
        /// </summary>
        public static readonly BindableProperty CursorPositionProperty = BP.Of<int>(nameof(CursorPosition), typeof(Entry), 0);
        public static readonly BindableProperty SelectionLengthProperty = BP.Of<int>(nameof(SelectionLength), typeof(Entry), 0);
        public bool IsPassword { get => (bool)GetValue(IsPasswordProperty); set => SetValue(IsPasswordProperty, value); }
        public ReturnType ReturnType { get => (ReturnType)GetValue(ReturnTypeProperty); set => SetValue(ReturnTypeProperty, value); }
        public ICommand ReturnCommand { get => (ICommand)GetValue(ReturnCommandProperty); set => SetValue(ReturnCommandProperty, value); }
        public object ReturnCommandParameter { get => GetValue(ReturnCommandParameterProperty); set => SetValue(ReturnCommandParameterProperty, value); }
        public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
        public TextAlignment VerticalTextAlignment { get => (TextAlignment)GetValue(VerticalTextAlignmentProperty); set => SetValue(VerticalTextAlignmentProperty, value); }
        public ClearButtonVisibility ClearButtonVisibility { get => (ClearButtonVisibility)GetValue(ClearButtonVisibilityProperty); set => SetValue(ClearButtonVisibilityProperty, value); }
        public bool IsTextPredictionEnabled { get => (bool)GetValue(IsTextPredictionEnabledProperty); set => SetValue(IsTextPredictionEnabledProperty, value); }
        public int CursorPosition { get => (int)GetValue(CursorPositionProperty); set => SetValue(CursorPositionProperty, value); }
        public int SelectionLength { get => (int)GetValue(SelectionLengthProperty); set => SetValue(SelectionLengthProperty, value); }
        public event EventHandler Completed;

        // Stand-in helper: the user pressed the keyboard's return key.
        public void SendCompleted()
        {
            if (!IsEnabled) return;
            Completed?.Invoke(this, EventArgs.Empty);
            var c = ReturnCommand;
            if (c != null && c.CanExecute(ReturnCommandParameter)) c.Execute(ReturnCommandParameter);
        }
    }

    public class Editor : InputView
    {
        public static readonly BindableProperty AutoSizeProperty = BP.Of<EditorAutoSizeOption>(nameof(AutoSize), typeof(Editor), EditorAutoSizeOption.Disabled);
        public EditorAutoSizeOption AutoSize { get => (EditorAutoSizeOption)GetValue(AutoSizeProperty); set => SetValue(AutoSizeProperty, value); }
        public event EventHandler Completed;
        public void SendCompleted() { if (IsEnabled) Completed?.Invoke(this, EventArgs.Empty); }
    }
    public enum EditorAutoSizeOption { Disabled, TextChanges }

    public class SearchBar : InputView
    {
        public static readonly BindableProperty SearchCommandProperty = BP.Of<ICommand>(nameof(SearchCommand), typeof(SearchBar));
        public static readonly BindableProperty SearchCommandParameterProperty = BP.Of<object>(nameof(SearchCommandParameter), typeof(SearchBar));
        public static readonly BindableProperty CancelButtonColorProperty = BP.Of<Color>(nameof(CancelButtonColor), typeof(SearchBar), Color.Default);
        public static readonly BindableProperty HorizontalTextAlignmentProperty = BP.Of<TextAlignment>(nameof(HorizontalTextAlignment), typeof(SearchBar), TextAlignment.Start);
        public static readonly BindableProperty VerticalTextAlignmentProperty = BP.Of<TextAlignment>(nameof(VerticalTextAlignment), typeof(SearchBar), TextAlignment.Center);
        public ICommand SearchCommand { get => (ICommand)GetValue(SearchCommandProperty); set => SetValue(SearchCommandProperty, value); }
        public object SearchCommandParameter { get => GetValue(SearchCommandParameterProperty); set => SetValue(SearchCommandParameterProperty, value); }
        public Color CancelButtonColor { get => (Color)GetValue(CancelButtonColorProperty); set => SetValue(CancelButtonColorProperty, value); }
        public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
        public TextAlignment VerticalTextAlignment { get => (TextAlignment)GetValue(VerticalTextAlignmentProperty); set => SetValue(VerticalTextAlignmentProperty, value); }
        public event EventHandler SearchButtonPressed;

        public void OnSearchButtonPressed()
        {
            // When SearchCommand is set but CanExecute is false, this stub still raises
            // SearchButtonPressed, whereas Xamarin.Forms returns before raising it; IsEnabled here
            // also ignores SearchCommand, while in Xamarin.Forms it goes false while the command
            // cannot execute.
            var c = SearchCommand;
            if (c != null && c.CanExecute(SearchCommandParameter)) c.Execute(SearchCommandParameter);
            SearchButtonPressed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Picker : View
    {
        bool syncing;
        INotifyCollectionChanged watched;

        public static readonly BindableProperty TitleProperty = BP.Of<string>(nameof(Title), typeof(Picker));
        public static readonly BindableProperty TitleColorProperty = BP.Of<Color>(nameof(TitleColor), typeof(Picker), Color.Default);
        public static readonly BindableProperty TextColorProperty = BP.Of<Color>(nameof(TextColor), typeof(Picker), Color.Default);
        public static readonly BindableProperty FontFamilyProperty = BP.Of<string>(nameof(FontFamily), typeof(Picker));
        public static readonly BindableProperty FontSizeProperty = BP.Of<double>(nameof(FontSize), typeof(Picker), 14.0);
        public static readonly BindableProperty FontAttributesProperty = BP.Of<FontAttributes>(nameof(FontAttributes), typeof(Picker), FontAttributes.None);
        public static readonly BindableProperty HorizontalTextAlignmentProperty = BP.Of<TextAlignment>(nameof(HorizontalTextAlignment), typeof(Picker), TextAlignment.Start);
        public static readonly BindableProperty ItemsSourceProperty = BP.Of<IList>(nameof(ItemsSource), typeof(Picker), null, BindingMode.OneWay, (b, o, n) => ((Picker)b).SourceChanged());
        /// <summary>
        /// SelectedIndex is not coerced in this stub: setting 5 with three items keeps 5, and
        /// IndexChanged then sets SelectedItem to null; setting -3 keeps -3. Xamarin.Forms clamps
        /// the index to the range -1 to Items.Count - 1, which would give 2 and -1.
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty = BP.Of<int>(nameof(SelectedIndex), typeof(Picker), -1, BindingMode.TwoWay, (b, o, n) => ((Picker)b).IndexChanged());
        public static readonly BindableProperty SelectedItemProperty = BP.Of<object>(nameof(SelectedItem), typeof(Picker), null, BindingMode.TwoWay, (b, o, n) => ((Picker)b).ItemChanged());

        public Picker()
        {
            var items = new ObservableCollection<string>();
            items.CollectionChanged += (s, e) => { if (ItemsSource == null) ClampIndex(); };
            Items = items;
        }

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public Color TitleColor { get => (Color)GetValue(TitleColorProperty); set => SetValue(TitleColorProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
        public IList ItemsSource { get => (IList)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public IList<string> Items { get; }
        BindingBase display;
        public BindingBase ItemDisplayBinding { get => display; set { if (display == value) return; display = value; ResetItems(); OnPropertyChanged(); } }
        public event EventHandler SelectedIndexChanged;

        public string DisplayOf(object item) => item == null ? "" : (display is Binding b ? b.Evaluate(item, typeof(string))?.ToString() : item.ToString()) ?? "";

        void SourceChanged()
        {
            if (watched != null) watched.CollectionChanged -= OnSourceCollectionChanged;
            watched = ItemsSource as INotifyCollectionChanged;
            if (watched != null) watched.CollectionChanged += OnSourceCollectionChanged;
            ResetItems();
        }

        void OnSourceCollectionChanged(object s, NotifyCollectionChangedEventArgs e) => ResetItems();

        void ResetItems()
        {
            var src = ItemsSource;
            // When ItemsSource becomes null this returns early and leaves the strings copied from
            // the old source in Items, where Xamarin.Forms clears Items. Items also stays writable
            // here while ItemsSource is set, where Xamarin.Forms throws on any change to Items.
            if (src == null) return;
            syncing = true;
            try
            {
                Items.Clear();
                foreach (var item in src) Items.Add(DisplayOf(item));
            }
            finally { syncing = false; }
            var sel = SelectedItem;
            if (sel != null && src.Contains(sel)) SyncIndex(src.IndexOf(sel)); else ClampIndex();
        }

        void ClampIndex()
        {
            if (syncing) return;
            var count = ItemsSource?.Count ?? Items.Count;
            if (SelectedIndex >= count) SelectedIndex = count - 1;
        }

        void SyncIndex(int i)
        {
            if (SelectedIndex == i) return;
            syncing = true;
            try { SetValue(SelectedIndexProperty, i); } finally { syncing = false; }
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
        }

        void IndexChanged()
        {
            if (!syncing)
            {
                var i = SelectedIndex;
                var src = ItemsSource;
                object item = i < 0 ? null : src != null ? (i < src.Count ? src[i] : null) : (i < Items.Count ? Items[i] : null);
                syncing = true;
                try { SetValue(SelectedItemProperty, item); } finally { syncing = false; }
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        void ItemChanged()
        {
            if (syncing) return;
            var item = SelectedItem;
            var src = ItemsSource;
            var i = item == null ? -1 : src != null ? src.IndexOf(item) : Items.IndexOf(item as string);
            if (item != null && i < 0 && src == null) return;
            SyncIndex(i);
        }
    }

    public class Switch : View
    {
        public static readonly BindableProperty IsToggledProperty = BP.Of<bool>(nameof(IsToggled), typeof(Switch), false, BindingMode.TwoWay,
            (b, o, n) => ((Switch)b).Toggled?.Invoke(b, new ToggledEventArgs((bool)n)));
        public static readonly BindableProperty OnColorProperty = BP.Of<Color>(nameof(OnColor), typeof(Switch), Color.Default);
        public static readonly BindableProperty ThumbColorProperty = BP.Of<Color>(nameof(ThumbColor), typeof(Switch), Color.Default);
        public bool IsToggled { get => (bool)GetValue(IsToggledProperty); set => SetValue(IsToggledProperty, value); }
        public Color OnColor { get => (Color)GetValue(OnColorProperty); set => SetValue(OnColorProperty, value); }
        public Color ThumbColor { get => (Color)GetValue(ThumbColorProperty); set => SetValue(ThumbColorProperty, value); }
        public event EventHandler<ToggledEventArgs> Toggled;
    }

    public class CheckBox : View
    {
        public static readonly BindableProperty IsCheckedProperty = BP.Of<bool>(nameof(IsChecked), typeof(CheckBox), false, BindingMode.TwoWay,
            (b, o, n) => ((CheckBox)b).CheckedChanged?.Invoke(b, new CheckedChangedEventArgs((bool)n)));
        public static readonly BindableProperty ColorProperty = BP.Of<Color>(nameof(Color), typeof(CheckBox), Color.Default);
        public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public event EventHandler<CheckedChangedEventArgs> CheckedChanged;
    }

    [ContentProperty("Content")]
    public class RadioButton : View
    {
        public static readonly BindableProperty ContentProperty = BP.Of<object>(nameof(Content), typeof(RadioButton));
        public static readonly BindableProperty ValueProperty = BP.Of<object>(nameof(Value), typeof(RadioButton));
        public static readonly BindableProperty IsCheckedProperty = BP.Of<bool>(nameof(IsChecked), typeof(RadioButton), false, BindingMode.TwoWay, (b, o, n) => ((RadioButton)b).CheckedChange((bool)n));
        public static readonly BindableProperty GroupNameProperty = BP.Of<string>(nameof(GroupName), typeof(RadioButton));
        public static readonly BindableProperty TextColorProperty = BP.Of<Color>(nameof(TextColor), typeof(RadioButton), Color.Default);
        public static readonly BindableProperty FontFamilyProperty = BP.Of<string>(nameof(FontFamily), typeof(RadioButton));
        public static readonly BindableProperty FontSizeProperty = BP.Of<double>(nameof(FontSize), typeof(RadioButton), 14.0);
        public static readonly BindableProperty FontAttributesProperty = BP.Of<FontAttributes>(nameof(FontAttributes), typeof(RadioButton), FontAttributes.None);
        public static readonly BindableProperty BorderColorProperty = BP.Of<Color>(nameof(BorderColor), typeof(RadioButton), Color.Default);
        public static readonly BindableProperty CornerRadiusProperty = BP.Of<int>(nameof(CornerRadius), typeof(RadioButton), -1);
        public static readonly BindableProperty BorderWidthProperty = BP.Of<double>(nameof(BorderWidth), typeof(RadioButton), -1.0);
        public object Content { get => GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public object Value { get => GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
        public string GroupName { get => (string)GetValue(GroupNameProperty); set => SetValue(GroupNameProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public int CornerRadius { get => (int)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public double BorderWidth { get => (double)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }
        public event EventHandler<CheckedChangedEventArgs> CheckedChanged;

        void CheckedChange(bool value)
        {
            if (value)
            {
                Element scope = GroupName == null ? Parent : this;
                if (GroupName != null) while (scope.Parent != null && !(scope is Page)) scope = scope.Parent;
                if (scope != null)
                    foreach (var r in scope.Descendants().OfType<RadioButton>().ToArray())
                        if (r != this && r.GroupName == GroupName && (GroupName != null || r.Parent == Parent) && r.IsChecked) r.IsChecked = false;
            }
            CheckedChanged?.Invoke(this, new CheckedChangedEventArgs(value));
        }
    }

    public class ActivityIndicator : View
    {
        public static readonly BindableProperty IsRunningProperty = BP.Of<bool>(nameof(IsRunning), typeof(ActivityIndicator), false);
        public static readonly BindableProperty ColorProperty = BP.Of<Color>(nameof(Color), typeof(ActivityIndicator), Color.Default);
        public bool IsRunning { get => (bool)GetValue(IsRunningProperty); set => SetValue(IsRunningProperty, value); }
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
    }

    public class BoxView : View
    {
        public static readonly BindableProperty ColorProperty = BP.Of<Color>(nameof(Color), typeof(BoxView), Color.Default);
        public static readonly BindableProperty CornerRadiusProperty = BP.Of<CornerRadius>(nameof(CornerRadius), typeof(BoxView), default(CornerRadius));
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    }

    public class MenuItem : Element
    {
        public static readonly BindableProperty TextProperty = BP.Of<string>(nameof(Text), typeof(MenuItem));
        public static readonly BindableProperty CommandProperty = BP.Of<ICommand>(nameof(Command), typeof(MenuItem));
        public static readonly BindableProperty CommandParameterProperty = BP.Of<object>(nameof(CommandParameter), typeof(MenuItem));
        public static readonly BindableProperty IconImageSourceProperty = BP.Of<ImageSource>(nameof(IconImageSource), typeof(MenuItem));
        /// <summary>
        /// IsEnabled here is a plain stored value that never follows the Command's CanExecute; in
        /// Xamarin.Forms a MenuItem's IsEnabled also goes false while its command cannot execute.
        /// </summary>
        public static readonly BindableProperty IsEnabledProperty = BP.Of<bool>(nameof(IsEnabled), typeof(MenuItem), true);
        public static readonly BindableProperty IsDestructiveProperty = BP.Of<bool>(nameof(IsDestructive), typeof(MenuItem), false);
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public ImageSource IconImageSource { get => (ImageSource)GetValue(IconImageSourceProperty); set => SetValue(IconImageSourceProperty, value); }
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public bool IsDestructive { get => (bool)GetValue(IsDestructiveProperty); set => SetValue(IsDestructiveProperty, value); }
        public event EventHandler Clicked;

        // The device taps the item.
        public void Activate()
        {
            if (!IsEnabled) return;
            var c = Command;
            if (c != null && c.CanExecute(CommandParameter)) c.Execute(CommandParameter);
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ToolbarItem : MenuItem
    {
        public ToolbarItem() { }
        public ToolbarItem(string name, string icon, Action activated, ToolbarItemOrder order = ToolbarItemOrder.Default, int priority = 0)
        {
            // A null activated is accepted here and simply adds no Clicked handler; the
            // Xamarin.Forms constructor throws ArgumentNullException for it.
            Text = name; if (icon != null) IconImageSource = icon; Order = order; Priority = priority;
            if (activated != null) Clicked += (s, e) => activated();
        }
        public ToolbarItemOrder Order { get; set; }
        public int Priority { get; set; }
    }

    public interface IGestureRecognizer : INotifyPropertyChanged { }
    public class GestureRecognizer : Element, IGestureRecognizer { }

    public sealed class TapGestureRecognizer : GestureRecognizer
    {
        public static readonly BindableProperty CommandProperty = BP.Of<ICommand>(nameof(Command), typeof(TapGestureRecognizer));
        public static readonly BindableProperty CommandParameterProperty = BP.Of<object>(nameof(CommandParameter), typeof(TapGestureRecognizer));
        public static readonly BindableProperty NumberOfTapsRequiredProperty = BP.Of<int>(nameof(NumberOfTapsRequired), typeof(TapGestureRecognizer), 1);
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public int NumberOfTapsRequired { get => (int)GetValue(NumberOfTapsRequiredProperty); set => SetValue(NumberOfTapsRequiredProperty, value); }
        public event EventHandler Tapped;

        // Stand-in helper: the device tapped the view this recognizer is on.
        public void SendTapped(View sender)
        {
            var c = Command;
            if (c != null && c.CanExecute(CommandParameter)) c.Execute(CommandParameter);
            Tapped?.Invoke(sender, new TappedEventArgs(CommandParameter));
        }
    }
}
