/*****************************************************
 *  Nom   : DuplicateThumbnail.xaml.cs
 * Resume : une image inliste pour la selection
 *           des elements a suprimer
 * ***************************************************/

using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Diagnostics;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using FENLEVIA.BusinessObjects;
using FENLEVIA.Dialogs;


namespace BinBot
{
	/// <summary>
	/// Interaction logic for DuplicateThumbnail.xaml
	/// </summary>
	public partial class DuplicateThumbnail : UserControl
	{
        #region Class Scope Declaration

        /// <summary>
        /// Shows one duplicate image as a small tile with a checkbox, loads the duplicate and
        /// original file records by id, and scales the picture to fit 100 by 75. The owner sets
        /// BinFileId, DuplicateId, Ordinal, IsRegistered and AtDeleteLimit, calls Render, and if
        /// that succeeds calls EvaluateRegistration, which dims and disables the tile for
        /// unregistered users according to those flags. The checkbox, clicks on the image and the
        /// side-by-side menu item all check the same rule (unregistered and Ordinal above 2) before
        /// acting; opening folders needs registration for every tile. A checked box is shown by a
        /// visible border. Ordinal stays -1 until the owner sets it.
        /// </summary>
        private int _ordinal = -1;
        private string _physicalName;
        private string _originalName;
        private int _binFileId;
        private int _duplicateId;
        private bool _atDeleteLimit = true;
        private bool _isRegistered = false;
        private BinFileDuplicate _duplicateRow = new BinFileDuplicate();

        /// <summary>
        /// Target box for the picture: landscape images are fitted to the width and portrait ones
        /// to the height.
        /// </summary>
        private const double _imageWidth = 100;
        private const double _imageHeight = 75;
        #endregion

        #region Associated Properties

        /// <summary>
        /// When true, an unregistered tile is disabled whatever its Ordinal.
        /// </summary>
        public bool AtDeleteLimit
        {
            get
            {
                return _atDeleteLimit;
            }
            set
            {
                _atDeleteLimit = value;
            }
        }

        public bool IsRegistered
        {
            get
            {
                return _isRegistered;
            }
            set
            {
                _isRegistered = value;
            }
        }

        /// <summary>
        /// gets or sets the _ordinal
        /// </summary>
        public int Ordinal
        {
            get
            {
                return _ordinal;
            }
            set
            {
                _ordinal = value;
            }
        }
        
        /// <summary>
        /// Résume : gets the _physicalName
        /// </summary>
        public string PhysicalName
        {
            get
            {
                return _physicalName;
            }
        }
        
        public string CopyOf
        {
            get
            {
                return _originalName;
            }
        }

        public int BinFileId
        {
            get
            {
                return _binFileId;
            }
            set
            {
                _binFileId = value;
            }
        }
        
        public int DuplicateId
        {
            get
            {
                return _duplicateId;
            }
            set
            {
                _duplicateId = value;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Résume contructeur 
        /// </summary>
        public DuplicateThumbnail()
		{
			this.InitializeComponent();
            // One handler serves both events; it reads the new state from the event's source.
            _check.Checked +=new RoutedEventHandler(_check_Checked);
            _check.Unchecked += new RoutedEventHandler(_check_Checked);
        }

        #endregion

        #region Methods

        public bool Render()
        {
            return RenderImage();
        }

        /// <summary>
        /// For unregistered users it only ever disables, and for registered users it only ever
        /// enables, so it must be called again after registration changes. Example, unregistered
        /// and not at the limit: Ordinals 0 to 2 stay usable, while Ordinal 3 is dimmed to 0.1
        /// opacity.
        /// </summary>
        public void EvaluateRegistration()
        {
            if (_isRegistered == false)
            {
                if (_atDeleteLimit)
                {
                    _check.IsEnabled = false;
                    _image.Opacity = .1;
                    _fileName.Opacity = .1;
                    _fileName.ToolTip = "Trail Version";
                }

                else
                {
                    if (_ordinal > 2)
                    {
                        _check.IsEnabled = false;
                        _image.Opacity = .1;
                        _fileName.Opacity = .1;
                        _fileName.ToolTip = "Trail Version";
                    }
                }
            }

            else
            {
                _check.IsEnabled = true;
                // Restores opacity and the full-name tooltip only if an earlier call dimmed the
                // tile.
                if (_image.Opacity < 1)
                {
                    _image.Opacity = 1;
                    _fileName.Opacity = 1;
                    _fileName.ToolTip = _physicalName;
                }
            }
        }

        /// <summary>
        /// SetFileName() - 
        /// 
        /// </summary>
        private void SetFileName()
        {
            // A 45-character path shows its first 30 characters plus "..."; the tooltip always
            // holds the full name.
            if (_physicalName.Length > 30)
            {
                _fileName.Content = _physicalName.Substring(0, 30) + "...";
            }
            else
            {
                _fileName.Content = _physicalName;
            }

            _fileName.ToolTip = _physicalName;
        }

        /// <summary>
        /// Résume : affiche les image en demandant au serveur celle qui a été loader dans la data base
        /// </summary>
        /// <returns>true si c'est done l'image a été downloader donc existe</returns>
        
        private bool RenderImage()
        {
            bool worked = false;
            byte[] data = null;
            MemoryStream BinMemStream = null;

          
            // GetBinFile runs outside the try, so a failure there reaches the caller instead of
            // returning false; bf is a new object, so the null check below always passes.
            BinFile bf = new BinFile();
            bf.GetBinFile(_duplicateId);
            try
            {
                if (bf != null)
                {
                    // The duplicate counts as present only if its physical file exists; otherwise
                    // Render returns false.
                    if (File.Exists(bf.PhysicalName))
                    {
                        worked = true;
                        _physicalName = bf.PhysicalName;

                        SetFileName();
                        BinFile originalBf = new BinFile();
                        originalBf.GetBinFile(_binFileId);

                        if (originalBf != null)
                        {
                            worked = true;
                            _image.ToolTip = "Duplicate of " + originalBf.PhysicalName;
                            _originalName = originalBf.PhysicalName;

                            // The image bytes come from FriendlyName; reading them all into memory
                            // leaves no handle open on the file.
                            data = File.ReadAllBytes(bf.FriendlyName);
                            using (BinMemStream = new MemoryStream(data))
                            {

                                BinMemStream.Seek(0, SeekOrigin.Begin);

                                BitmapImage bmpImg = new BitmapImage();
                                bmpImg.BeginInit();
                                // OnLoad decodes the whole image during EndInit, so the bitmap
                                // stays valid after the stream is closed.
                                bmpImg.CacheOption = BitmapCacheOption.OnLoad;
                                bmpImg.StreamSource = BinMemStream;
                                bmpImg.EndInit();
                                // resample is the longer side. Example: 60x40 gives 60, which is
                                // at most 75, so the image keeps its own size; 400x300 gives 400
                                // and is scaled down below.
                                double resample = (bmpImg.Width > bmpImg.Height ? bmpImg.Width : bmpImg.Height);


                                if (resample <= _imageHeight)
                                {
                                    _image.Width = bmpImg.Width;
                                    _image.Height = bmpImg.Height;
                                }

                                else
                                {
                                    if (bmpImg.Width >= bmpImg.Height)
                                    {
                                        _image.Width = _imageWidth;
                                        // Landscape: 400x300 gives width 100 and height 100 * 0.75
                                        // = 75.
                                        _image.Height = _imageWidth * (bmpImg.Height / bmpImg.Width);
                                    }

                                    else
                                    {
                                        _image.Height = _imageHeight;
                                        // Portrait: 300x400 gives height 75 and width 75 * 0.75 =
                                        // 56.25.
                                        _image.Width = _imageHeight * (bmpImg.Width / bmpImg.Height);
                                    }
                                }
                                _image.Source = bmpImg;
                                return worked;
                            }

                        }
                        else
                        {
                            worked = false;
                            return worked;
                        }
                    }
                    else
                    {
                        worked = false;
                        return worked;
                    }
                }
                else
                {
                    return worked;
                }
            }
            catch
            {
                // Any failure while reading or decoding makes the tile count as not rendered.
                worked = false;
                return worked;
            }
            finally
            {
                if (BinMemStream != null)
                {
                    BinMemStream.Close();
                }
            }
        }


        private void _image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Tiles an unregistered user may not select ignore clicks on the image.
            if ((_isRegistered == false) && (_ordinal > 2))
            {
                return;
            }

            // Changing IsChecked also runs the Checked or Unchecked handler, which sets the border
            // to the same state again.
            if (_check.IsChecked == true)
            {
                _check.IsChecked = false;
                _border.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                _check.IsChecked = true;
                _border.Visibility = System.Windows.Visibility.Visible;
            }
        }

        private void _check_Checked(object sender, RoutedEventArgs e)
        {
            // For a blocked tile the message is shown and the border is left alone; the box keeps
            // the state it was just given.
            if ((_isRegistered == false) && (_ordinal > 2))
            {
                MPMessageBox msg = new MPMessageBox();
                msg.MakeOneButtonOk();

                msg.Caption = "Trial Version";
                msg.Message = "Please register your copy for £5.99 only, to enable this functionality.";
                msg.Topmost = true;
                msg.ShowDialog();
                return;

            }

            // OriginalSource is the checkbox that changed, so its value is already the new state.
            if (((CheckBox)e.OriginalSource).IsChecked.Value)
            {
                _border.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                _border.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {

            if (_isRegistered == false)
            {
                MPMessageBox msg = new MPMessageBox();
                msg.MakeOneButtonOk();

                msg.Caption = "Trial Version";
                msg.Message = "Please register your copy for £5.99 only, to enable this functionality.";
                msg.Topmost = true;
                msg.ShowDialog();
                return;
            }

            try
            {
                
                // Process.Start on a folder path opens it in the shell; the duplicate's folder
                // opens first, then the original's. A null name or a missing folder ends in the
                // empty catch.
                string dir1 = Directory.GetParent(_physicalName).FullName;
                Process.Start(dir1);
                string dir2 = Directory.GetParent(_originalName).FullName;
                Process.Start(dir2);
            }
            catch
            {

            }
        }

        private void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            if ((_isRegistered == false) && (_ordinal > 2))
            {
                MPMessageBox msg = new MPMessageBox();
                msg.MakeOneButtonOk();

                msg.Caption = "Trial Version";
                msg.Message = "Please register your copy for £5.99 only, to enable this functionality.";
                msg.Topmost = true;
                msg.ShowDialog();
                return;

            }
            try
            {

                // Passes the original's name first and the duplicate's second.
                SbsDialog sbs = new SbsDialog(_originalName, _physicalName);
                sbs.Topmost = true;
                sbs.ShowDialog();
            }
            catch
            {

            }
        }
        #endregion
	}
}
