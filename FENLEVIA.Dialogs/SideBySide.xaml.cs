/*
 * Shows two images side by side, each with its path in a label and a tooltip. Setting
 * PrimaryImagePath or CompareImagePath stores the path and then runs the matching loader
 * synchronously on the control's dispatcher. Each loader reads the whole file into memory, decodes
 * it, and scales the image control into a 320 by 240 box while keeping the aspect ratio. A missing
 * or null path leaves the previous image and label unchanged; a read or decode failure clears the
 * image but keeps the new label.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using FENLEVIA.Common;

namespace FENLEVIA.Dialogs
{
  /// <summary>
  /// Interaction logic for SideBySide.xaml
  /// </summary>
  public partial class SideBySide : UserControl
  {
    #region Fields
    /// <summary>
    /// Ceiling box for a shown image: a landscape or square image is fitted to the width, a
    /// portrait one to the height.
    /// </summary>
    private const double _imageWidth = 320;
    private const double _imageHeight = 240;
    private string _primaryImagePath = null;
    private string _compareImagePath = null;
    #endregion

    #region Properties
    public string PrimaryImagePath
    {
      get { return _primaryImagePath;}
      set
      {
        _primaryImagePath = value;                
        // Invoke blocks until the loader has run on the UI thread, so a setter called from another
        // thread returns only after the image is shown or cleared.
        this.Dispatcher.Invoke( System.Windows.Threading.DispatcherPriority.Normal, (Action)( () => 
        { 
          ChangePrimaryImage(); 
        } ) );
      }
    }

    public string CompareImagePath
    {
      get { return _compareImagePath;}
      set
      {
        _compareImagePath = value;        
        this.Dispatcher.Invoke( System.Windows.Threading.DispatcherPriority.Normal, (Action)( () => 
        { 
          ChangeCompareImage(); 
        } ) );
      }
    }

    private DateTime _sessionStarted = DateTime.MinValue;

    private TimeSpan _elapsedTime = new TimeSpan();
    #endregion

    #region Constructor
    public SideBySide()
    {
      InitializeComponent();
    }
    #endregion

    #region Private Methods
    private void _okButton_MouseDown( object sender, MouseButtonEventArgs e ){/* Parent is the eventhandler */}

    private void ChangePrimaryImage()
    {
      Byte[] byteArray = null;
      MemoryStream ms = null;
      try
      {
        if( File.Exists( _primaryImagePath ) == true )
        {
            // A 60-character path shows its first 50 characters followed by three dots, while the
            // tooltip keeps the full path.
            if( _primaryImagePath.Length <= 50 )
            {
              _primaryPathLabel.Content = _primaryImagePath;
            }
            else
            {
              _primaryPathLabel.Content = _primaryImagePath.Substring( 0, 50 ) + "...";
            }
            
            _primaryImage.ToolTip = _primaryImagePath;

            // Decoding from an in-memory copy with OnLoad caching makes EndInit read everything at
            // once, so the file is not kept open and the stream can be disposed right after.
            byteArray = File.ReadAllBytes( _primaryImagePath );
            using( ms = new MemoryStream( byteArray ) )
            {
              lock( ms )
              {
                ms.Seek( 0, SeekOrigin.Begin );
                BitmapImage bmp = new BitmapImage();

                bmp.BeginInit();
                bmp.CacheOption = BitmapCacheOption.OnLoad;
                bmp.StreamSource = ms;                
                bmp.EndInit();

                double imageBiggest = 0;

                // Scaling rule, keeping the shape: 800x600 gives 320 x 320*(600/800) = 320x240;
                // 600x800 gives 240 tall and 240*(600/800) = 180 wide. Images whose longer side is
                // at most 240 keep their own size.
                imageBiggest = bmp.Width > bmp.Height ? bmp.Width : bmp.Height;

                // no resize needed if image smaller then the defined picture ceiling
                if( imageBiggest <= _imageHeight )
                {
                  _primaryImage.Width  = bmp.Width;
                  _primaryImage.Height = bmp.Height;
                }
                // if image is wider then it is taller
                else if( bmp.Width >= bmp.Height )
                {
                  _primaryImage.Width = _imageWidth; // _primaryImage ceiling size
                  // Width and Height are doubles, so the ratio is not truncated; a 1000x500 image
                  // becomes 320x160.
                  _primaryImage.Height = _imageWidth * ( bmp.Height / bmp.Width );
                }
                else
                {
                  _primaryImage.Height = _imageHeight; // _primaryImage ceiling size
                  _primaryImage.Width = _imageHeight * ( bmp.Width / bmp.Height );
                }
                _primaryImage.Source = bmp;
              }
            }
          }
      }
      // A file that cannot be decoded shows no image beside its name.
      catch{ _primaryImage.Source = null; }
      finally{ if( ms != null ) ms.Close();}
    }

    private void ChangeCompareImage()
    {
      Byte[] byteArray = null;
      MemoryStream ms = null;
      try
      {
        // Follows the same steps as ChangePrimaryImage for the compare image, except that the
        // no-resize limit is 150 rather than 240.
        if( File.Exists( _compareImagePath ) == true )
        {
          if( _compareImagePath.Length <= 50 )
          {
            _comparePathLabel.Content = _compareImagePath;
          }
          else
          {
            _comparePathLabel.Content = _compareImagePath.Substring( 0, 50 ) + "...";
          }
              
          _compareImage.ToolTip = _compareImagePath;

          byteArray = File.ReadAllBytes( _compareImagePath );
          using( ms = new MemoryStream( byteArray ) )
          {
            lock( ms )
            {
              ms.Seek( 0, SeekOrigin.Begin );
              BitmapImage bmp = new BitmapImage();

              bmp.BeginInit();
              bmp.CacheOption = BitmapCacheOption.OnLoad;
              bmp.StreamSource = ms;                
              bmp.EndInit();

              double imageBiggest = 0;

              imageBiggest = bmp.Width > bmp.Height ? bmp.Width : bmp.Height;

              // no resize needed if image smaller then the defined picture ceiling
              if( imageBiggest <= 150 )
              {
                // Only images whose longer side is at most 150 keep their size here; a 200x100
                // image is scaled up to 320x160, and a 100x200 one to 120x240.
                _compareImage.Width  = bmp.Width;
                _compareImage.Height = bmp.Height;
              }
              // if image is wider then it is taller
              else if( bmp.Width >= bmp.Height )
              {
                _compareImage.Width = _imageWidth; // _compareImage ceiling size
                _compareImage.Height = _imageWidth * ( bmp.Height / bmp.Width );
              }
              else
              {
                _compareImage.Height = _imageHeight; // _compareImage ceiling size
                _compareImage.Width = _imageHeight * ( bmp.Width / bmp.Height );
              }
              _compareImage.Source = bmp;
            }
          }
        }
      }
      catch{ _compareImage.Source = null; }
      finally{ if( ms != null ) ms.Close();}
    }
    #endregion
  }
}
