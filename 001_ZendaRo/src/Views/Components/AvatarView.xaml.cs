/*
 * Displays an avatar by turning the PictureUri string into a BitmapImage exposed through
 * ImageBitmap. Each PictureUri change runs UpdateAvatarImage, which starts a load for an absolute
 * URI. An image available at once is swapped in immediately, and a remote one is left to the
 * DownloadCompleted and DownloadFailed handlers. The loadingImage field carries the pending image
 * between the callback and those handlers. Clearing that field is what lets the next load start.
 * Load outcomes are reported to App Center analytics and crash tracking.
 */
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace ZendaRo.Views.Components
{
    /// <summary>
    /// Interaction logic for AvatarView.xaml
    /// </summary>
    public partial class AvatarView : UserControl
    {
        public static readonly DependencyProperty NicknameProperty = DependencyProperty.Register("Nickname", typeof(string), typeof(AvatarView),
            new PropertyMetadata(null));
        public static readonly DependencyProperty PictureUriProperty = DependencyProperty.Register("PictureUri", typeof(string), typeof(AvatarView),
            new PropertyMetadata()
            {
                DefaultValue = null,
                PropertyChangedCallback = new PropertyChangedCallback(UpdateAvatarImage)
            });
        public static readonly DependencyProperty ImageBitmapProperty = DependencyProperty.Register("ImageBitmap", typeof(BitmapImage), typeof(AvatarView),
            new PropertyMetadata(null));

        /// <summary>
        /// Non-null while a load is pending, null otherwise.
        /// </summary>
        private BitmapImage loadingImage;

        public AvatarView()
        {
            InitializeComponent();
        }

        public string Nickname
        {
            get { return (string)GetValue(NicknameProperty); }
            set { SetValue(NicknameProperty, value); }
        }

        public string PictureUri
        {
            get { return (string)GetValue(PictureUriProperty); }
            set { SetValue(PictureUriProperty, value); }
        }

        public BitmapImage ImageBitmap
        {
            get { return (BitmapImage)GetValue(ImageBitmapProperty); }
            set { SetValue(ImageBitmapProperty, value); }
        }

        private static void UpdateAvatarImage(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var avatarView = sender as AvatarView;
            if(avatarView != null)
            {
                string pictureUri = e.NewValue as string; //can be null
                Uri parsedUri;
                // A new load starts only for a non-null absolute URI while no other load is
                // pending. A relative or malformed string, or a change during a pending download,
                // reaches the outer else branch and only clears ImageBitmap.
                if (pictureUri != null && Uri.TryCreate(pictureUri, UriKind.Absolute, out parsedUri) && avatarView.loadingImage == null)
                {
                    Analytics.TrackEvent("Avatar loading", new System.Collections.Generic.Dictionary<string, string>
                    {
                        { "Uri", parsedUri.ToString() }
                    });
                    try
                    {
                        avatarView.loadingImage = new BitmapImage();
                        avatarView.loadingImage.BeginInit();
                        // OnLoad reads the whole image into memory when loading ends, so the
                        // source is not kept open afterwards.
                        avatarView.loadingImage.CacheOption = BitmapCacheOption.OnLoad;
                        avatarView.loadingImage.UriSource = parsedUri;
                        avatarView.loadingImage.DownloadCompleted += avatarView.LoadingImage_DownloadCompleted;
                        avatarView.loadingImage.DownloadFailed += avatarView.LoadingImage_DownloadFailed;
                        avatarView.loadingImage.EndInit();
                    }
                    catch(Exception ex)
                    {
                        Crashes.TrackError(ex);
                    }

                    // check if image requires no downloading and swap it in directly if possible
                    if (!avatarView.loadingImage.IsDownloading)
                    {
                        // The finally clears loadingImage whether or not the swap succeeds, so a
                        // later PictureUri change can start a new load.
                        try
                        {
                            avatarView.ImageBitmap = avatarView.loadingImage;
                        }
                        catch (Exception ex)
                        {
                            Crashes.TrackError(ex, new System.Collections.Generic.Dictionary<string, string>
                            {
                                { "Uri", avatarView.loadingImage?.UriSource.ToString() }
                            });
                            avatarView.ImageBitmap = null;
                        }
                        finally
                        {
                            avatarView.loadingImage = null;
                        }
                    }
                    else
                    {
                        // The previous avatar is cleared while downloading. loadingImage stays set
                        // until one of the download handlers runs.
                        avatarView.ImageBitmap = null;
                    }
                }
                else
                {
                    avatarView.ImageBitmap = null;
                }
            }
        }

        /// <summary>
        /// The failed image is never shown. Clearing loadingImage lets the next PictureUri change
        /// start a load.
        /// </summary>
        private void LoadingImage_DownloadFailed(object sender, System.Windows.Media.ExceptionEventArgs e)
        {
            Analytics.TrackEvent("Avatar error", new System.Collections.Generic.Dictionary<string, string>
            {
                { "Uri", loadingImage?.UriSource.ToString() }
            });
            ImageBitmap = null;
            loadingImage = null;
        }

        private void LoadingImage_DownloadCompleted(object sender, EventArgs e)
        {
            Analytics.TrackEvent("Avatar loaded", new System.Collections.Generic.Dictionary<string, string>
            {
                { "Uri", loadingImage?.UriSource.ToString() }
            });
            // The finally releases loadingImage even if assigning ImageBitmap throws, so later URI
            // changes are not blocked.
            try
            {
                ImageBitmap = loadingImage;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new System.Collections.Generic.Dictionary<string, string>
                {
                    { "Uri", loadingImage?.UriSource.ToString() }
                });
                ImageBitmap = null;
            }
            finally
            {
                loadingImage = null;
            }
        }
    }
}
