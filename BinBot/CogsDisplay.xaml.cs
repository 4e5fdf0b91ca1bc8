/*
 * Plays a looping nine-frame animation from images embedded in the assembly. Start launches a
 * background thread that advances a shared frame index every 200 ms and hands each frame load to
 * the UI thread through the Dispatcher, and Stop ends that thread. The order of the resource names
 * in _imageNames fixes the frame order, and ChangeImage resets the index to 0 whenever a frame
 * cannot be loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;


namespace BinBot
{
    public partial class CogsDisplay : UserControl
    {
        /// <summary>
        /// Parameterless delegate that wraps ChangeImage for Dispatcher.Invoke; inside this class
        /// it hides System.Action.
        /// </summary>
        private delegate void Action();
        /// <summary>
        /// Frame position from 0 to 8, written by the worker thread and, after a failed load, by
        /// ChangeImage on the UI thread.
        /// </summary>
        private int _index;
        private readonly List<string> _imageNames = new List<string>();
        private Thread _thread;
        /// <summary>
        /// Loop flag read by ChangeIndex on each pass; Stop clears it.
        /// </summary>
        private bool _runThread = true;

        public CogsDisplay()
        {
            InitializeComponent();
            _thread = new Thread(ChangeIndex);
            _imageNames.Add("BinBot.Images.cogs1.gif");
            _imageNames.Add("BinBot.Images.cogs2.gif");
            _imageNames.Add("BinBot.Images.cogs3.gif");
            _imageNames.Add("BinBot.Images.cogs4.gif");
            _imageNames.Add("BinBot.Images.cogs5.gif");
            _imageNames.Add("BinBot.Images.cogs6.gif");
            _imageNames.Add("BinBot.Images.cogs7.gif");
            _imageNames.Add("BinBot.Images.cogs8.gif");
            _imageNames.Add("BinBot.Images.cogs9.gif");

        }

        public void Start()
        {
            // The worker increments before its first load, so the first frame shown after Start is
            // cogs2, at index 1.
            _index = 0;
            _runThread = true;
            _thread = new Thread(ChangeIndex);
            // A background thread, so the animation does not keep the process alive when the
            // hosting window closes without calling Stop.
            _thread.IsBackground = true;
            _thread.Start();
        }

        public void Stop()
        {
            _runThread = false;
            _thread.Abort();
        }

        private void ChangeImage()
        {

            try
            {
                var resourceName = _imageNames[_index];
                using (var stm = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                {
                    try
                    {
                        lock (stm)
                        {
                            stm.Seek(0, SeekOrigin.Begin);
                            var image = new BitmapImage();
                            image.BeginInit();
                            // OnLoad decodes the whole frame during EndInit, so the resource
                            // stream can be closed once the using block ends.
                            image.CacheOption = BitmapCacheOption.OnLoad;
                            image.StreamSource = stm;
                            image.EndInit();
                            _image.Source = image;
                        }
                    }
                    catch (Exception exc)
                    {
                        throw exc;
                    }
                    finally
                    {
                        if (stm != null)
                        {
                            stm.Close();
                        }
                    }
                }
            }
            catch
            {
                _index = 0;
            }

        }

        private void ChangeIndex()
        {
            while (_runThread)
            {
                // Wraps after the ninth frame, as in 7, 8, 0, 1, so one full cycle takes 9 × 200
                // ms = 1.8 s.
                if (_index == 8)
                {
                    _index = 0;
                }
                else
                {
                    _index += 1;
                }
                // Invoke waits for ChangeImage to finish on the UI thread, which owns _image,
                // before the 200 ms pause begins.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(ChangeImage));
                Thread.Sleep(200);
            }
        }
    }
}
