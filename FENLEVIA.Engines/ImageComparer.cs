/*
 * Decides whether two image files hold the same picture, using three checks of different cost.
 * Setting PrimaryImagePath and CompareImagePath loads each file as a Bitmap and has GetLine sample
 * its diagonal into _pri or _sec. CompareImages checks only those samples. DeepCompare reads every
 * shared pixel with GetPixel. Transform locks both bitmaps as 24-bit data and walks their rows
 * with pointers. Both paths must be set before any check. On a mismatch, CompareImages and
 * DeepCompare dispose the compare image, so the next check needs CompareImagePath set again.
 */
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace FENLEVIA.Engines
{
    class ImageComparer
    {
        #region fields

        #region fields private
        
        /// <summary>
        /// Matches one pixel of locked 24bpp data, whose bytes run blue, green, red.
        /// sizeof(PixelData) is 3, and the stride and offset arithmetic below relies on that.
        /// </summary>
        internal struct PixelData
         {
          public byte blue;
          public byte green;
          public byte red;
         }

        string _primaryImagePath;
        string _compareImagePath;
        Image _primaryImage;
        Image _compareImage;
        /// <summary>
        /// Diagonal samples of the primary and compare images. CompareImages reads only these
        /// lists, never the bitmaps.
        /// </summary>
        List<Color> _pri = new List<Color>();
        List<Color> _sec = new List<Color>();
        Point _parentLocation = new Point(0,0);
        Point _childLocation = new Point(0,0);

        /// <summary>
        /// LockBits converts to this format, so the locked bytes fit the three-byte PixelData
        /// layout whatever format the file had.
        /// </summary>
        PixelFormat _pixelFormat = PixelFormat.Format24bppRgb;

        #endregion

        #region fields unsafe
        /// <summary>
        /// Base addresses of the locked bits. They are valid only between the lock calls and
        /// UnlockBitmap.
        /// </summary>
        unsafe byte* pForeBase = null;
        unsafe byte* pBackBase = null;
     
        
        /// <summary>
        /// foreWidth and backWidth are row strides in bytes, rounded up to a multiple of 4. The
        /// BitmapData fields keep the lock handles that UnlockBitmap hands back.
        /// </summary>
        int foreWidth;
        BitmapData foreBitmapData;
        int backWidth;
        BitmapData backBitmapData;
        #endregion

        #endregion

        #region properties

        /// <summary>
        /// Pixel size of the primary image only. Transform walks this many rows and columns in both
        /// images, so it counts a smaller compare image as a mismatch.
        /// </summary>
        private Point PixelSize
        {
            get
            {
              
                GraphicsUnit gu = GraphicsUnit.Pixel;
                RectangleF r = _primaryImage.GetBounds(ref gu);
                return new Point((int)r.Width, (int)r.Height);
            }
        }

        public string PrimaryImagePath
        {
          
            get
            {
                return _primaryImagePath;
            }
            // The path is stored even when no such file exists, and in that case the image and
            // samples loaded earlier stay in place.
            set
            {
                
                _primaryImagePath = value;

                if (File.Exists(value))
                {
                    try
                    {
                        // The previous image is released, with its file.
                        if (_primaryImage != null)
                        {
                            _primaryImage.Dispose();
                        }
                        // The second argument turns off color correction while loading. _pri is
                        // replaced only once the load has succeeded.
                        _primaryImage = new Bitmap(value, false);
                        _pri= GetLine(_primaryImage);
                    }
                    catch
                    {
                        // The old image was already disposed, so the field is cleared and every
                        // check returns false, while _pri still holds the earlier image's samples.
                        _primaryImage = null;
                    }
                
                }

            }
        }

        public string CompareImagePath
        {
            get
            {
                return _compareImagePath;
            }
            // Works like the PrimaryImagePath setter, filling _sec instead.
            set
            {
                
                _compareImagePath = value;

                if (File.Exists(value))
                {
                    try
                    {
                        if (_compareImage != null)
                        {
                            _compareImage.Dispose();
                        }
                        _compareImage = new Bitmap(value, false);
                        _sec = GetLine(_compareImage);
                    }
                    catch
                    {
                        _compareImage = null;
                    }
                
                }

            }
        }
        #endregion

        #region constructors
        internal ImageComparer()
        {
            
        }
        #endregion
      
         
        /// <summary>
        /// Reads GetPixel over the area both images share, bounded by the smaller width and the
        /// smaller height. For example, 100x100 against 60x80 checks only 60x80 pixels, so a
        /// smaller image that matches the top-left part counts as a match.
        /// </summary>
        unsafe internal bool DeepCompare()
        {
            bool isMatch = false;
            if (_primaryImage == null)   {   return isMatch;  }
            if (_compareImage == null)   {   return isMatch;}

            int width = _primaryImage.Width <= _compareImage.Width ? _primaryImage.Width : _compareImage.Width;
            int height = _primaryImage.Height <= _compareImage.Height ? _primaryImage.Height : _compareImage.Height;
            bool allClear = true;

            for (int ix = 0; ix <width; ++ix)
            {
           
                for (int iy = 0; iy < height; ++iy)
                {
                    if ((_primaryImage as Bitmap).GetPixel(ix, iy) != (_compareImage as Bitmap).GetPixel(ix, iy))
                    {
                        allClear = false;
                        break;
                    }
                
                }
            
                if (!allClear)
                {
                    break;
                }
            }

            isMatch = allClear;

            if (!isMatch)
            {
               
                // Releasing the compare image here makes later checks return false until
                // CompareImagePath is set again.
                _compareImage.Dispose();
                _compareImage = null;
            }

            return isMatch;
        }

        /// <summary>
        /// Compares _pri and _sec index by index, up to the length of _pri. Extra entries in _sec
        /// are ignored. A primary image under 2 pixels in width or height gives an empty _pri, so
        /// the loop never runs and the result is true.
        /// </summary>
        internal bool CompareImages()
        {
            bool isMatch = false;

            if (_primaryImage == null)
            {
                return isMatch;
            }

             if (_compareImage == null)
            {
                return isMatch;
            }

            #region version 2
            bool allClear = true;

            for (int x = 0; x < _pri.Count; x++)
            {
                try
                {
                    if (_pri[x] != _sec[x])
                    {
                        isMatch = false;
                        allClear = false;
                        break;
                    }
                }
                catch
                {
                    // There is no break here, so a shorter _sec throws again for each later index.
                    // The result is false either way.
                    allClear = false;
                    isMatch = false;
                }
            }

            isMatch = allClear;
            #endregion

            if (!isMatch)
            {
                
                _compareImage.Dispose();
                _compareImage = null;
            }

            return isMatch;
        }

        /// <summary>
        /// Walks the primary image's full size and reduces each pixel to the sum of its three
        /// channels (0 to 765). Two pixels match when their sums are equal, so (10,20,30) and
        /// (30,20,10) both give 60. Neither image is disposed.
        /// </summary>
        unsafe internal bool Transform()
        {
            bool allClear = true;
            // A missing image is a mismatch, as in the other compare methods, before anything is
            // locked.
            if (_primaryImage == null || _compareImage == null)
            {
                return false;
            }
            // Both the row count and the column count come from the primary image, so a compare
            // image smaller in either dimension is a mismatch rather than read past its end.
            Point pixelSize = PixelSize;
            if (_compareImage.Width < pixelSize.X || _compareImage.Height < pixelSize.Y)
            {
                return false;
            }

            // Both locks must come before PixelAtFront and PixelAtBack. Each row starts from its
            // own stride offset, so the padding bytes at row ends are never compared.
            LockForeground();
            LockBackground();

            for (int y = 0; y < pixelSize.Y; ++y)
            {

                PixelData* fPixel = PixelAtFront(0, y);
                PixelData* bPixel = PixelAtBack(0, y);

                for (int x = 0; x < pixelSize.X; x++)
                {
                    long sumf = (*fPixel).red + (*fPixel).green + (*fPixel).blue;
                    long sumb = (*bPixel).red + (*bPixel).green + (*bPixel).blue;

                    if (sumf != sumb)
                    {
                        allClear = false;
                        break;
                    }

                    fPixel++;
                    bPixel++;

                   
                }

                if (!allClear)
                {
                    break;
                }
            }

            // Reached both on a full match and after a break, so both bitmaps are unlocked before
            // the return.
            UnlockBitmap();

            return allClear;
        }


        #region unsafe methods

        /// <summary>
        /// Needs both bitmaps locked. Clearing the pointers marks the bits as no longer usable.
        /// </summary>
        unsafe private void UnlockBitmap()
        {
            (_primaryImage as Bitmap).UnlockBits(foreBitmapData);
            foreBitmapData = null;
            pForeBase = null;

            (_compareImage as Bitmap).UnlockBits(backBitmapData);
            backBitmapData = null;
            pBackBase = null;
        }
        
        unsafe private void LockForeground()
        {
            GraphicsUnit gu = GraphicsUnit.Pixel;
            RectangleF r = _primaryImage.GetBounds(ref gu);

            Rectangle rect = new Rectangle((int)r.X, (int)r.Y, (int)r.Width, (int)r.Height);

            // Example: width 5 gives 15 bytes, which is not a multiple of 4, so 4 * (15 / 4 + 1) =
            // 16. Width 4 gives 12, which stays 12.
            foreWidth = (int)r.Width * sizeof(PixelData);
            if (foreWidth % 4 != 0)
            {
                foreWidth = 4 * (foreWidth / 4 + 1);
            }

            //Lock foreground
            foreBitmapData = (_primaryImage as Bitmap).LockBits(rect, ImageLockMode.ReadWrite, _pixelFormat);
            pForeBase = (byte*)foreBitmapData.Scan0.ToPointer();
        }

        unsafe private void LockBackground()
        {
            GraphicsUnit gu = GraphicsUnit.Pixel;
            RectangleF r = _compareImage.GetBounds(ref gu);

            Rectangle rect = new Rectangle((int)r.X, (int)r.Y, (int)r.Width, (int)r.Height);
            backWidth = (int)r.Width * sizeof(PixelData);

            if (backWidth % 4 != 0)
            {
                backWidth = 4 * (backWidth / 4 + 1);
            }

            //Lock Background
            backBitmapData = (_compareImage as Bitmap).LockBits(rect, ImageLockMode.ReadWrite, _pixelFormat);
            pBackBase = (byte*)backBitmapData.Scan0.ToPointer();
        }

        unsafe private PixelData* PixelAtFront(int x, int y)
        {
            // Offset is row times stride plus column times 3. With stride 16, pixel (2, 1) lies 16
            // + 6 = 22 bytes past the base.
            return (PixelData*)(pForeBase + y * foreWidth + x * sizeof(PixelData));
        }

        unsafe private PixelData* PixelAtBack(int x, int y)
        {
            return (PixelData*)(pBackBase + y * backWidth + x * sizeof(PixelData));
        }
        #endregion

        #region helper methods
        /// <summary>
        /// Samples the pixels (x, x) for x below the smaller of half the width and half the height.
        /// For example, a 100x60 image gives side 30 and samples (0,0) through (29,29).
        /// </summary>
        private List<Color> GetLine(Image bitmap)
        {

            List<Color> pixels = new List<Color>();

            Point imagePixelSize = new Point(bitmap.Width /2, bitmap.Height /2);

            int side = imagePixelSize.X > imagePixelSize.Y ? imagePixelSize.Y : imagePixelSize.X;
            
            // left-top corner
            for ( int x = 0; x <side ;x++)
            {
                try
                {
                    // Any exception only leaves out that sample, so the list can end up shorter
                    // than side, or empty.
                    pixels.Add((bitmap as Bitmap).GetPixel(x, x));
                }
                catch
                {
                }
            }

            return pixels;
        }
        #endregion
    }
}
