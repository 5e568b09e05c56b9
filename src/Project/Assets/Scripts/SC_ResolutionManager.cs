/*
 * Sets the window size in Start and restores the 512 by 250 default on quit, always in windowed
 * mode. All managers share one lazily created ResolutionApplier. Its ResolutionChanged event is
 * forwarded to each enabled manager's resolutionChanged UnityEvent, so inspector listeners hear
 * about changes made through any manager.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Class that sets up the resolution of the application.
/// </summary>
public class SC_ResolutionManager : MonoBehaviour
{

    public int desiredWidth = defaultWidth;
    public int desiredheight = defaultHeight;

    public const int defaultWidth = 512;
    public const int defaultHeight = 250;

    private static ResolutionApplier instance;

    /// <summary>
    /// Plain object shared by all managers through Instance(); it applies the resolution and raises
    /// ResolutionChanged.
    /// </summary>
    public class ResolutionApplier
    {
        public ResolutionApplier()
        {
        }

        public event System.EventHandler ResolutionChanged;


        protected virtual void OnResolutionChanged(System.EventArgs e)
        {
            System.EventHandler handler = ResolutionChanged;
            if (handler != null)
            {
                handler(this, e); // invoke if it's aa thing
            }
        }

        /// <summary>
        /// Returns false without changing anything when w and h already match the current
        /// resolution. A non-positive argument keeps that dimension, so (0, 600) on a 1920 by 1080
        /// resolution sets 1920 by 600. The event is raised with null event args.
        /// </summary>
        public bool SetScreenResolution(int w, int h)
        {
            if (Screen.currentResolution.height != h || Screen.currentResolution.width != w)
            {
                int mw = w > 0 ? w : Screen.currentResolution.width;
                int mh = h > 0 ? h : Screen.currentResolution.height;
                Screen.SetResolution(mw, mh, false);
                this.OnResolutionChanged(null);
                return true;
            }
            return false;
        }
    }

    public UnityEvent resolutionChanged = new UnityEvent();



    /// <summary>
    /// Created on first use, so subscriptions made in OnEnable and calls made from Start reach the
    /// same object.
    /// </summary>
    public static ResolutionApplier Instance()
    {
        if (SC_ResolutionManager.instance == null)
        {
            instance = new ResolutionApplier();
        }
        return instance;
    }

    public static int ScreenWidth
    {
        get { return Screen.currentResolution.width; }
    }

    public static int ScreenHeigth
    {
        get { return Screen.currentResolution.height; }
    }

    public static bool SetScreenResolution(int w, int h)
    {
        return Instance().SetScreenResolution(w, h);
    }

    private void SC_ResolutionManager_ResolutionChanged(object sender, System.EventArgs e)
    {
        this.resolutionChanged.Invoke();
    }

    void OnEnable()
    {
        // Subscribed on each enable and removed in OnDisable, so disabled managers do not invoke
        // their UnityEvent.
        Instance().ResolutionChanged += SC_ResolutionManager_ResolutionChanged;
    }

    private void OnDisable()
    {
        Instance().ResolutionChanged -= SC_ResolutionManager_ResolutionChanged;
    }

    private void Start()
    {
        SetScreenResolution(desiredWidth, desiredheight);
    }

    private void OnApplicationQuit()
    {
        SetScreenResolution(defaultWidth, defaultHeight);
    }
    
}
