/*
 * A card view that flips between a front face (cardPancake) and a barcode face (barCodeContainer)
 * by rotating each around the X axis, where 90 leaves a face edge-on and 0 shows it. The flip
 * handler first builds the barcode image on demand from the stored barcode number and type through
 * the device service. It then turns one face away before turning the other in, and broadcasts
 * whether the barcode is now showing. A message from elsewhere can turn the card back to its front
 * face.
 */
using FFImageLoading.Forms;
using JaldeTix.Infrastructure.Interfaces;
using JaldeTix.Models.Card;
using JaldeTix.Models.Helpers;
using JaldeTix.Payloads;
using Microsoft.AppCenter.Crashes;
using System;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeTix.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CardComponent : ContentView
    {
        #region Variables para animaciones
        /// <summary>
        /// Milliseconds for each half of a flip; a full flip runs two rotations one after the
        /// other, about 400 ms.
        /// </summary>
        private uint animationTime = 200;
        #endregion
        #region Bindeo de objeto del modelo en DataContext
        /// <summary>
        /// Null whenever the binding context is not a CardItem.
        /// </summary>
        private CardItem cardItem => BindingContext as CardItem;
        #endregion

        public CardComponent()
        {
            InitializeComponent();

            // se ejecuta esta accion desde el rootPage se usa para esconder los items
            MessagingCenter.Subscribe<HideExpandButtonPayload>(this, Constants.HideBarCode, (sener) =>
            {
                if (cardItem == null)
                {
                    return;
                }

                if (!cardItem.HasBarCode)
                {
                    return;
                }
                if (Helpers.Settings.IsLogginIn)
                {
                    barCodeContainer.RotationX = 90;
                    cardPancake.RotationX = 0;
                }
            });
        }

        private void GetBarCode()
        {
            try
            {
                if (cardItem == null)
                {
                    return;
                }

                // When a reload is flagged, both checks are skipped, so the image is rebuilt even
                // if one is already shown.
                if (!Helpers.Settings.IsNeedReloadCards)
                {
                    if (!cardItem.HasBarCode)
                    {
                        return;
                    }

                    if (barCode.Source != null)
                    {
                        return;
                    }
                }

                var deviceService = DependencyService.Resolve<IDeviceService>();

                // A null barcode number is passed as an empty string, and the image is requested
                // at 1000 by 300.
                var byteArray = deviceService.GetBarCodeByteArrayAsync(
                    Helpers.Settings.CurrentBarCodeNumber ?? "",
                    Helpers.Settings.CurrentBarCodeType,
                    new ZXing.Common.EncodingOptions
                    {
                        Height = 300,
                        Width = 1000
                    },
                    0);

                if (byteArray != null)
                {
                    // The factory wraps the same bytes in a new stream each time the image source
                    // reads it.
                    barCode.Source = ImageSource.FromStream(() => new MemoryStream(byteArray));
                }

                this.UpdateChildrenLayout();
            }
            catch (Exception ex)
            {
                // Errors are reported rather than thrown, so the flip still runs without an image.
                Crashes.TrackError(ex);
            }
        }

        private async void showBarCodeAnimation(object sender, EventArgs e)
        {
            // Only an item known to have no barcode stops the flip; with no item bound, the
            // animation still runs.
            if ((cardItem != null) && (!cardItem.HasBarCode))
            {
                return;
            }

            GetBarCode();

            // hago esto para evitar problemas con la animacion mientras haga
            // mientras hago la animacion no le inteactue el tap
            cardPancake.IsEnabled = false;
            barCodeContainer.IsEnabled = false;

            // The comparisons are exact, so a rotation at any other value, such as mid-animation,
            // matches neither branch and nothing moves.
            if (barCodeContainer.RotationX == 90)
            {
                await cardPancake.RotateXTo(90, animationTime, Easing.Linear);
                await barCodeContainer.RotateXTo(0, animationTime, Easing.Linear);
            }
            else if (barCodeContainer.RotationX == 0)
            {
                await barCodeContainer.RotateXTo(90, animationTime, Easing.Linear);
                await cardPancake.RotateXTo(0, animationTime, Easing.Linear);
            }

            cardPancake.IsEnabled = true;
            barCodeContainer.IsEnabled = true;

            // ejecuto mensaje para motrar o ocultar el boton de expandir
            if (barCodeContainer.RotationX == 0)
            {
                MessagingCenter.Send<CardComponent, bool>(this, Constants.ShowExpandButton, true);
            }
            else
            {
                MessagingCenter.Send<CardComponent, bool>(this, Constants.ShowExpandButton, false);
            }
        }

    }
}
