// Stand-in for Xamarin.Forms: Xamarin.Forms.Maps — Map with pins and visible region, Pin, Position, MapSpan, Distance; no map is drawn.
using System;
using System.Collections.Generic;

namespace Xamarin.Forms.Maps
{
    public struct Position : IEquatable<Position>
    {
        public Position(double latitude, double longitude)
        {
            Latitude = Math.Min(Math.Max(latitude, -90.0), 90.0);
            Longitude = Math.Min(Math.Max(longitude, -180.0), 180.0);
        }
        public double Latitude { get; }
        public double Longitude { get; }
        public bool Equals(Position o) => Latitude == o.Latitude && Longitude == o.Longitude;
        public override bool Equals(object obj) => obj is Position p && Equals(p);
        public override int GetHashCode() => HashCode.Combine(Latitude, Longitude);
        public static bool operator ==(Position a, Position b) => a.Equals(b);
        public static bool operator !=(Position a, Position b) => !a.Equals(b);
        public override string ToString() => FormattableString.Invariant($"{Latitude},{Longitude}");
    }

    public struct Distance : IEquatable<Distance>
    {
        const double MetersPerMile = 1609.344;
        public Distance(double meters) { Meters = meters; }
        public double Meters { get; }
        public double Kilometers => Meters / 1000.0;
        public double Miles => Meters / MetersPerMile;
        public static Distance FromMeters(double meters) => new Distance(meters);
        public static Distance FromKilometers(double kilometers) => new Distance(kilometers * 1000.0);
        public static Distance FromMiles(double miles) => new Distance(miles * MetersPerMile);
        public bool Equals(Distance o) => Meters == o.Meters;
        public override bool Equals(object obj) => obj is Distance d && Equals(d);
        public override int GetHashCode() => Meters.GetHashCode();
    }

    public sealed class MapSpan
    {
        const double KmPerDegree = 111.32;
        readonly Distance? radius;
        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center; LatitudeDegrees = Math.Min(Math.Max(latitudeDegrees, 8.993216059693416E-05), 90.0); LongitudeDegrees = Math.Min(Math.Max(longitudeDegrees, 8.993216059693416E-05), 180.0);
        }
        MapSpan(Position center, Distance r) : this(center, 2 * r.Kilometers / KmPerDegree, 2 * r.Kilometers / (KmPerDegree * Math.Max(Math.Cos(center.Latitude * Math.PI / 180.0), 0.0001))) { radius = r; }
        public Position Center { get; }
        public double LatitudeDegrees { get; }
        public double LongitudeDegrees { get; }
        public Distance Radius => radius ?? Distance.FromKilometers(Math.Min(LatitudeDegrees * KmPerDegree, LongitudeDegrees * KmPerDegree * Math.Cos(Center.Latitude * Math.PI / 180.0)) / 2);
        public static MapSpan FromCenterAndRadius(Position center, Distance radius) => new MapSpan(center, radius);
        public override string ToString() => $"{Center} r={Radius.Meters}m";
    }

    public enum PinType { Generic, Place, SavedPin, SearchResult }
    public enum MapType { Street, Satellite, Hybrid }

    public class MapClickedEventArgs : EventArgs
    {
        public MapClickedEventArgs(Position position) { Position = position; }
        public Position Position { get; }
    }

    public class PinClickedEventArgs : EventArgs
    {
        public bool HideInfoWindow { get; set; }
    }

    public class Pin : Element
    {
        public static readonly BindableProperty TypeProperty = BindableProperty.Create(nameof(Type), typeof(PinType), typeof(Pin), PinType.Generic);
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(Position), typeof(Pin), default(Position));
        public static readonly BindableProperty AddressProperty = BindableProperty.Create(nameof(Address), typeof(string), typeof(Pin), string.Empty);
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(Pin));
        public PinType Type { get => (PinType)GetValue(TypeProperty); set => SetValue(TypeProperty, value); }
        public Position Position { get => (Position)GetValue(PositionProperty); set => SetValue(PositionProperty, value); }
        public string Address { get => (string)GetValue(AddressProperty); set => SetValue(AddressProperty, value); }
        public string Label { get => (string)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
        public object MarkerId { get; set; }
        public event EventHandler<PinClickedEventArgs> MarkerClicked;
        public event EventHandler<PinClickedEventArgs> InfoWindowClicked;

        // The device taps the pin's marker; returns whether the info window is to be hidden.
        public bool SendMarkerClick()
        {
            var e = new PinClickedEventArgs();
            MarkerClicked?.Invoke(this, e);
            return e.HideInfoWindow;
        }

        public bool SendInfoWindowClick()
        {
            var e = new PinClickedEventArgs();
            InfoWindowClicked?.Invoke(this, e);
            return e.HideInfoWindow;
        }
    }

    public class Map : View
    {
        public static readonly BindableProperty MapTypeProperty = BindableProperty.Create(nameof(MapType), typeof(MapType), typeof(Map), MapType.Street);
        public static readonly BindableProperty IsShowingUserProperty = BindableProperty.Create(nameof(IsShowingUser), typeof(bool), typeof(Map), false);
        public static readonly BindableProperty HasScrollEnabledProperty = BindableProperty.Create(nameof(HasScrollEnabled), typeof(bool), typeof(Map), true);
        public static readonly BindableProperty HasZoomEnabledProperty = BindableProperty.Create(nameof(HasZoomEnabled), typeof(bool), typeof(Map), true);
        public static readonly BindableProperty TrafficEnabledProperty = BindableProperty.Create(nameof(TrafficEnabled), typeof(bool), typeof(Map), false);

        public Map()
        {
            Pins = new HookList<Pin>((p, i) => AddLogical(p, i), p => RemoveLogical(p));
        }
        public Map(MapSpan region) : this() { MoveToRegion(region); }

        public MapType MapType { get => (MapType)GetValue(MapTypeProperty); set => SetValue(MapTypeProperty, value); }
        public bool IsShowingUser { get => (bool)GetValue(IsShowingUserProperty); set => SetValue(IsShowingUserProperty, value); }
        public bool HasScrollEnabled { get => (bool)GetValue(HasScrollEnabledProperty); set => SetValue(HasScrollEnabledProperty, value); }
        public bool HasZoomEnabled { get => (bool)GetValue(HasZoomEnabledProperty); set => SetValue(HasZoomEnabledProperty, value); }
        public bool TrafficEnabled { get => (bool)GetValue(TrafficEnabledProperty); set => SetValue(TrafficEnabledProperty, value); }
        public IList<Pin> Pins { get; }

        MapSpan visible;
        public MapSpan VisibleRegion
        {
            get => visible;
            internal set { if (visible == value) return; OnPropertyChanging(); visible = value; OnPropertyChanged(); }
        }
        public MapSpan LastMoveToRegion { get; private set; }

        public event EventHandler<MapClickedEventArgs> MapClicked;

        public void MoveToRegion(MapSpan mapSpan)
        {
            if (mapSpan == null) throw new ArgumentNullException(nameof(mapSpan));
            LastMoveToRegion = mapSpan;
            // MoveToRegion sets VisibleRegion immediately here, so VisibleRegion and
            // LastMoveToRegion are the same span straight after the call. In Xamarin.Forms,
            // MoveToRegion only records LastMoveToRegion and asks the platform map to move, and
            // VisibleRegion is updated later by the map renderer.
            VisibleRegion = mapSpan;
        }

        // The device taps the map at a position.
        public void SendMapClicked(Position position) => MapClicked?.Invoke(this, new MapClickedEventArgs(position));
    }
}
