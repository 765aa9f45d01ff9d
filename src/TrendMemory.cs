/*
 * Wraps a native trend-recording library loaded at run time. Create loads SimTrend_new.dll, binds
 * each export to a delegate field, and creates the native trend with the current channel counts
 * and cycle step. The object also keeps a managed mirror of the trend's settings in fixed arrays
 * of 12 analog and 22 digital channels. Config pushes that mirror to the native side and
 * GetSettings pulls it back, converting colours between Color and Win32 integers. Cycle hands the
 * current analog and digital value buffers to the library on each call, and both copy paths carry
 * the bound delegates over, so a copy can call the same native functions without running Create.
 */
using System;
using System.Windows.Forms;
using ClassLib;
using System.Drawing;

namespace ClassLib
{
    /// <summary>
    /// Every array is sized by the two channel constants, not by m_iChannelsAnalog or
    /// m_iChannelsDigital. Those counts only reach the native create call.
    /// </summary>
    public class TrendMemory
    {
        #region Trend-DLL-Function

        /// <summary>
        /// Native create entry point. Create passes the caller's cycle time and both channel counts
        /// and stores the returned int in m_iTrendInstance.
        /// </summary>
        public delegate int dgSimTrendCreate (int iCycleTime, int iChannelsAnalog, int iChannelDigital );
        public dgSimTrendCreate fnSimTrendCreate;

        /// <summary>
        /// Takes a cycle time value from the Cycletime table, not an index. ChangeCycle does the
        /// lookup.
        /// </summary>
        public delegate int dgSimTrendChangeCycle (int iCycleTime );
        public dgSimTrendChangeCycle fnSimTrendChangeCycle;

        public delegate int dgSimTrendCreateWindow( IntPtr hwndParent);
        public  dgSimTrendCreateWindow fnSimTrendCreateWindow;
        
        public delegate int dgSimTrendMoveWindow ( int x, int y, int cx, int cy );
        public dgSimTrendMoveWindow fnSimTrendMoveWindow;
        
        /// <summary>
        /// Private, and only Cycle calls it, handing over m_fAnalog and m_sDigital as they stand at
        /// that moment.
        /// </summary>
        delegate int dgSimTrendCycle(float[] afValues, Int16[] asValues);
        dgSimTrendCycle fnSimTrendCycle;

        /// <summary>
        /// The absolute-time flag travels as an int. Config sends 1 for true and 0 for false.
        /// </summary>
        delegate int dgSimTrendConfig (int iScaleLeft, int iScaleRight, int  bAbsTime);
        dgSimTrendConfig fnSimTrendConfig;

        /// <summary>
        /// The colour is a Win32 integer produced by ColorTranslator.ToWin32, and visibility is
        /// sent as 1 or 0.
        /// </summary>
        delegate int dgSimTrendConfigAnalog(int iChannel, int bVisible, string stName, int crColor, float fMin, float fMax); 
        dgSimTrendConfigAnalog fnSimTrendConfigAnalog;

        delegate int dgSimTrendConfigDigital ( int iChannel, int bVisible, string stName, int crColor );
        dgSimTrendConfigDigital fnSimTrendConfigDigital;

        public delegate int dgSimTrendConfigDialog ( IntPtr hwndParent); 
        public dgSimTrendConfigDialog fnSimTrendConfigDialog;
                
        public delegate int dgSimTrendExport ( string stFileName );
        public dgSimTrendExport fnSimTrendExport;

        public delegate int dgSimTrendExportTrendByType(string stFileName, string stTrendTyp);
        public dgSimTrendExportTrendByType fnSimTrendExportTrendByType;

        public delegate int dgSimTrendImport ( string stFileName );
        public dgSimTrendImport fnSimTrendImport;
				
        public delegate int dgSimTrendToggleCursor ();
        public dgSimTrendToggleCursor fnSimTrendToggleCursor;
				
        public delegate int dgSimTrendGetCursor();
        public dgSimTrendGetCursor fnSimTrendGetCursor;

        public delegate int dgSimTrendTogglePause () ;
        public dgSimTrendTogglePause fnSimTrendTogglePause;

        public delegate int dgSimTrendGetPause ();
        public dgSimTrendGetPause fnSimTrendGetPause;

        public delegate int dgSimTrendCopy ();
        public dgSimTrendCopy fnSimTrendCopy;
        
        public delegate int dgSimTrendReset ();
        public dgSimTrendReset fnSimTrendReset;

        public delegate int dgSimTrendNozoom ();
        public dgSimTrendNozoom fnSimTrendNozoom;
        
        public delegate int dgSimTrendGetZoom ();
        public dgSimTrendGetZoom fnSimTrendGetZoom;
        
        public delegate int dgSimTrendGetInstance ();
        public dgSimTrendGetInstance fnSimTrendGetInstance;
        
        public delegate int dgSimTrendGetScaleLeft ();
        public dgSimTrendGetScaleLeft fnSimTrendGetScaleLeft;
        
        public delegate int dgSimTrendGetScaleRight ();
        public dgSimTrendGetScaleRight fnSimTrendGetScaleRight;
        
        public delegate int dgSimTrendGetChannelsAnalog ();
        public dgSimTrendGetChannelsAnalog fnSimTrendGetChannelsAnalog;
        
        public delegate int dgSimTrendGetChannelsDigital ();
        public dgSimTrendGetChannelsDigital fnSimTrendGetChannelsDigital;
        
        public delegate int dgSimTrendGetCycleTime ();
        public dgSimTrendGetCycleTime fnSimTrendGetCycleTime;
        
        public delegate string dgSimTrendGetName ();
        public dgSimTrendGetName fnSimTrendGetName;
        
        /// <summary>
        /// Unlike the other queries this one returns bool, so GetSettings assigns it to m_bAbsTime
        /// without conversion.
        /// </summary>
        public delegate bool dgSimTrendGetAbsTime ();
        public dgSimTrendGetAbsTime fnSimTrendGetAbsTime;
        
        /// <summary>
        /// Returns a Win32 colour integer. GetSettings splits its low three bytes into red, green
        /// and blue.
        /// </summary>
        public delegate int dgSimTrendGetAnalogColor ( int iChannel );
        public dgSimTrendGetAnalogColor fnSimTrendGetAnalogColor;
        
        public delegate float dgSimTrendGetAnalogMin ( int iChannel );
        public dgSimTrendGetAnalogMin fnSimTrendGetAnalogMin;
        
        public delegate float dgSimTrendGetAnalogMax ( int iChannel );
        public dgSimTrendGetAnalogMax fnSimTrendGetAnalogMax;
        
        public delegate int dgSimTrendGetAnalogVisible ( int iChannel );
        public dgSimTrendGetAnalogVisible fnSimTrendGetAnalogVisible;
        
        public delegate string dgSimTrendGetAnalogName ( int iChannel );
        public dgSimTrendGetAnalogName fnSimTrendGetAnalogName;
        
        /// <summary>
        /// Takes the array to fill. GetSettings passes m_fAnalog, which has 12 slots.
        /// </summary>
        public delegate int dgSimTrendGetAnalog ( float[] afValues );
        public dgSimTrendGetAnalog fnSimTrendGetAnalog;
        
        public delegate int dgSimTrendGetDigital ( Int16[] dsValues);
        public dgSimTrendGetDigital fnSimTrendGetDigital;
        
        public delegate int dgSimTrendGetDigitalColor ( int iChannel );
        public dgSimTrendGetDigitalColor fnSimTrendGetDigitalColor;
        
        public delegate int dgSimTrendGetDigitalVisible ( int iChannel );
        public dgSimTrendGetDigitalVisible fnSimTrendGetDigitalVisible;
        
        public delegate string dgSimTrendGetDigitalName ( int iChannel );
        public dgSimTrendGetDigitalName fnSimTrendGetDigitalName;
        
        public delegate int dgSimTrendRefresh ();
        public dgSimTrendRefresh fnSimTrendRefresh;

        public delegate int dgSimTrendGetSamples ();
        public dgSimTrendGetSamples fnSimTrendGetSamples;
        public delegate int dgSimTrendGetCycle();
        public dgSimTrendGetCycle fnSimTrendGetCycle;

        /// <summary>
        /// Cycle times indexed by m_iCycleTime; valid indices run 0 to 7. The default index 3
        /// selects 1000.
        /// </summary>
        int[] Cycletime = new int[]
        {   100,
            200,
            500,
            1000,
            2000,
            5000,
            10000,
            20000
        };

        #endregion

        #region Variables

        /// <summary>
        /// Number of analog channel slots, used for every analog array and for every analog loop in
        /// Config, GetSettings and the copy paths.
        /// </summary>
        const int c_iCountAnalog = 12;

        /// <summary>
        /// Number of digital channel slots, used the same way for every digital array and loop.
        /// </summary>
        const int c_iCountDigital = 22;

        #endregion

        #region Member

        /// <summary>
        /// Per-channel colours. Config converts them to Win32 integers, and GetSettings rebuilds
        /// them as opaque colours from the native values.
        /// </summary>
        public Color[] m_tColorAnalog = new Color[c_iCountAnalog];

        public Color[] m_tColorDigital = new Color[c_iCountDigital];

        public string[] m_stNameAnalog = new string[c_iCountAnalog];

        public string[] m_stNameDigital = new string[c_iCountDigital];

        public bool[] m_bVisibleAnalog = new bool[c_iCountAnalog];

        public bool[] m_bVisibleDigital = new bool[c_iCountDigital];

        /// <summary>
        /// Digital value buffer, handed to the native cycle call and passed to the native digital
        /// query by GetSettings.
        /// </summary>
        public short[] m_sDigital = new Int16[c_iCountDigital];

        public float[] m_fAnalogMin = new float[c_iCountAnalog];

        public float[] m_fAnalogMax = new float[c_iCountAnalog];

        /// <summary>
        /// Analog value buffer. Cycle sends whatever it holds at the time of the call.
        /// </summary>
        public float[] m_fAnalog = new float[c_iCountAnalog];

        /// <summary>
        /// Index into Cycletime, not milliseconds. Create applies it through ChangeCycle, so it
        /// must stay within 0 to 7.
        /// </summary>
        public int m_iCycleTime = 3;

        public bool m_bAbsTime;

        public int m_iScaleLeft;

        public int m_iScaleRight = 1;

        /// <summary>
        /// Channel count passed to the native create call. It can be smaller than the 12 array
        /// slots, and GetSettings overwrites it with the native value.
        /// </summary>
        public int m_iChannelsAnalog = 3;

        public int m_iChannelsDigital = 2;

        /// <summary>
        /// Holds the return value of the native create call. resetSimTrendMemory sets it to 0, and
        /// neither the copy constructor nor Clone carries it over.
        /// </summary>
        public int m_iTrendInstance;

        /// <summary>
        /// Filled only by GetSettings. Clone copies it, but the copy constructor does not.
        /// </summary>
        public int m_iSamples;

        /// <summary>
        /// Filled only by GetSettings from the native cycle query. Like m_iSamples, only Clone
        /// copies it.
        /// </summary>
        public int m_iCycle;

        /// <summary>
        /// Set only by GetSettings. resetSimTrendMemory leaves it unchanged, and neither copy path
        /// carries it over.
        /// </summary>
        public string m_stName;

        /// <summary>
        /// Library loader owned by this instance. Only Create loads it; copies get their own
        /// unloaded one.
        /// </summary>
        Dll dll = new Dll();


        #endregion Member

        #region Construction

        public TrendMemory()
        {
            // Replaces the field-initialiser arrays with fresh ones holding the default names,
            // colours, visibility and ranges.
            resetSimTrendMemory();
        }

        #endregion Construction

        #region Copy Construction


        /// <summary>
        /// Copy constructor. It starts from the field initialisers, not from resetSimTrendMemory,
        /// and copies settings and delegates from the source.
        /// </summary>
        public TrendMemory(TrendMemory trendMemory)
        {
           
            this.m_iCycleTime = trendMemory.m_iCycleTime;
            this.m_bAbsTime = trendMemory.m_bAbsTime;
            this.m_iScaleLeft = trendMemory.m_iScaleLeft;
            this.m_iScaleRight = trendMemory.m_iScaleRight;
            this.m_iChannelsAnalog = trendMemory.m_iChannelsAnalog;
            this.m_iChannelsDigital = trendMemory.m_iChannelsDigital;

            // Colours, names, visibility and ranges are copied element by element into this
            // object's own arrays, so later edits to either object's settings stay separate.
            for (int i = 0; i < c_iCountAnalog; i++)
            {
                // This assigns the source's array reference, so both objects share one analog
                // value buffer. A value written through either object is seen by the other's
                // Cycle.
                this.m_fAnalog = trendMemory.m_fAnalog;
                this.m_tColorAnalog[i] = trendMemory.m_tColorAnalog[i];
                this.m_stNameAnalog[i] = trendMemory.m_stNameAnalog[i];
                this.m_bVisibleAnalog[i] = trendMemory.m_bVisibleAnalog[i];
                this.m_fAnalogMin[i] = trendMemory.m_fAnalogMin[i];
                this.m_fAnalogMax[i] = trendMemory.m_fAnalogMax[i];
            }

            for (int i = 0; i < c_iCountDigital; i++)
            {
                // The digital value buffer is shared by reference in the same way as the analog
                // one.
                this.m_sDigital = trendMemory.m_sDigital;
                this.m_tColorDigital[i] = trendMemory.m_tColorDigital[i];
                this.m_stNameDigital[i] = trendMemory.m_stNameDigital[i];
                this.m_bVisibleDigital[i] = trendMemory.m_bVisibleDigital[i];
            }

            // Delegates are copied by reference, so this object calls the same native functions
            // even though its own Dll was never loaded. The instance id, samples, cycle and name
            // are not copied and keep their field defaults.
            this.fnSimTrendCreate = trendMemory.fnSimTrendCreate;
            this.fnSimTrendChangeCycle = trendMemory.fnSimTrendChangeCycle;
            this.fnSimTrendCreateWindow = trendMemory.fnSimTrendCreateWindow;
            this.fnSimTrendMoveWindow = trendMemory.fnSimTrendMoveWindow;
            this.fnSimTrendCycle = trendMemory.fnSimTrendCycle;
            this.fnSimTrendConfig = trendMemory.fnSimTrendConfig;
            this.fnSimTrendConfigAnalog = trendMemory.fnSimTrendConfigAnalog;
            this.fnSimTrendConfigDigital = trendMemory.fnSimTrendConfigDigital;
            this.fnSimTrendConfigDialog = trendMemory.fnSimTrendConfigDialog;
            this.fnSimTrendExport = trendMemory.fnSimTrendExport;
            this.fnSimTrendExportTrendByType = trendMemory.fnSimTrendExportTrendByType;
            this.fnSimTrendImport = trendMemory.fnSimTrendImport;
            this.fnSimTrendToggleCursor = trendMemory.fnSimTrendToggleCursor;
            this.fnSimTrendGetCursor = trendMemory.fnSimTrendGetCursor;
            this.fnSimTrendTogglePause = trendMemory.fnSimTrendTogglePause;
            this.fnSimTrendGetPause = trendMemory.fnSimTrendGetPause;
            this.fnSimTrendCopy = trendMemory.fnSimTrendCopy;
            this.fnSimTrendReset = trendMemory.fnSimTrendReset;
            this.fnSimTrendNozoom = trendMemory.fnSimTrendNozoom;
            this.fnSimTrendGetZoom = trendMemory.fnSimTrendGetZoom;
            this.fnSimTrendGetInstance = trendMemory.fnSimTrendGetInstance;
            this.fnSimTrendGetScaleLeft = trendMemory.fnSimTrendGetScaleLeft;
            this.fnSimTrendGetScaleRight = trendMemory.fnSimTrendGetScaleRight;
            this.fnSimTrendGetChannelsAnalog = trendMemory.fnSimTrendGetChannelsAnalog;
            this.fnSimTrendGetChannelsDigital = trendMemory.fnSimTrendGetChannelsDigital;
            this.fnSimTrendGetCycleTime = trendMemory.fnSimTrendGetCycleTime;
            this.fnSimTrendGetAbsTime = trendMemory.fnSimTrendGetAbsTime;
            this.fnSimTrendGetAnalogColor = trendMemory.fnSimTrendGetAnalogColor;
            this.fnSimTrendGetAnalogMin = trendMemory.fnSimTrendGetAnalogMin;
            this.fnSimTrendGetAnalogMax = trendMemory.fnSimTrendGetAnalogMax;
            this.fnSimTrendGetAnalogVisible = trendMemory.fnSimTrendGetAnalogVisible;
            this.fnSimTrendGetAnalogName =  trendMemory.fnSimTrendGetAnalogName;
            this.fnSimTrendGetAnalog = trendMemory.fnSimTrendGetAnalog;
            this.fnSimTrendGetDigital = trendMemory.fnSimTrendGetDigital;
            this.fnSimTrendGetDigitalColor = trendMemory.fnSimTrendGetDigitalColor;
            this.fnSimTrendGetDigitalVisible = trendMemory.fnSimTrendGetDigitalVisible;
            this.fnSimTrendGetDigitalName = trendMemory.fnSimTrendGetDigitalName;
            this.fnSimTrendRefresh = trendMemory.fnSimTrendRefresh;
            this.fnSimTrendGetSamples = trendMemory.fnSimTrendGetSamples;
            this.fnSimTrendGetCycle = trendMemory.fnSimTrendGetCycle;
            this.fnSimTrendGetName = trendMemory.fnSimTrendGetName;
           
        }

        #endregion Copy Construction

        #region Clone

        public TrendMemory Clone()
        {
            // Starting from the default constructor gives the clone reset defaults and its own
            // zeroed value buffers. Unlike the copy constructor, Clone does not share or copy the
            // value buffers.
            TrendMemory trendMemory = new TrendMemory();

            trendMemory.m_iCycleTime = this.m_iCycleTime;
            trendMemory.m_bAbsTime = this.m_bAbsTime;
            trendMemory.m_iScaleLeft = this.m_iScaleLeft;
            trendMemory.m_iScaleRight = this.m_iScaleRight;
            trendMemory.m_iChannelsAnalog = this.m_iChannelsAnalog;
            trendMemory.m_iChannelsDigital = this.m_iChannelsDigital;
            // Unlike the copy constructor, Clone also carries over the sample count and cycle that
            // GetSettings read.
            trendMemory.m_iSamples = this.m_iSamples;
            trendMemory.m_iCycle = this.m_iCycle;
                     

            for (int i = 0; i < c_iCountAnalog; i++)
            {
                trendMemory.m_tColorAnalog[i] = this.m_tColorAnalog[i];
                trendMemory.m_stNameAnalog[i] = this.m_stNameAnalog[i];
                trendMemory.m_bVisibleAnalog[i] = this.m_bVisibleAnalog[i];
                trendMemory.m_fAnalogMin[i] = this.m_fAnalogMin[i];
                trendMemory.m_fAnalogMax[i] = this.m_fAnalogMax[i];
            }

            for (int i = 0; i < c_iCountDigital; i++)
            {
                trendMemory.m_tColorDigital[i] = this.m_tColorDigital[i];
                trendMemory.m_stNameDigital[i] = this.m_stNameDigital[i];
                trendMemory.m_bVisibleDigital[i] = this.m_bVisibleDigital[i];
            }

            // The delegates are shared by reference, so the clone can call the native library
            // without running Create on it.
            trendMemory.fnSimTrendCreate = this.fnSimTrendCreate;
            trendMemory.fnSimTrendChangeCycle = this.fnSimTrendChangeCycle;
            trendMemory.fnSimTrendCreateWindow = this.fnSimTrendCreateWindow;
            trendMemory.fnSimTrendMoveWindow = this.fnSimTrendMoveWindow;
            trendMemory.fnSimTrendCycle = this.fnSimTrendCycle;
            trendMemory.fnSimTrendConfig = this.fnSimTrendConfig;
            trendMemory.fnSimTrendConfigAnalog = this.fnSimTrendConfigAnalog;
            trendMemory.fnSimTrendConfigDigital = this.fnSimTrendConfigDigital;
            trendMemory.fnSimTrendConfigDialog = this.fnSimTrendConfigDialog;
            trendMemory.fnSimTrendExport = this.fnSimTrendExport;
            trendMemory.fnSimTrendExportTrendByType = this.fnSimTrendExportTrendByType;
            trendMemory.fnSimTrendImport = this.fnSimTrendImport;
            trendMemory.fnSimTrendToggleCursor = this.fnSimTrendToggleCursor;
            trendMemory.fnSimTrendGetCursor = this.fnSimTrendGetCursor;
            trendMemory.fnSimTrendTogglePause = this.fnSimTrendTogglePause;
            trendMemory.fnSimTrendGetPause = this.fnSimTrendGetPause;
            trendMemory.fnSimTrendCopy = this.fnSimTrendCopy;
            trendMemory.fnSimTrendReset = this.fnSimTrendReset;
            trendMemory.fnSimTrendNozoom = this.fnSimTrendNozoom;
            trendMemory.fnSimTrendGetZoom = this.fnSimTrendGetZoom;
            trendMemory.fnSimTrendGetInstance = this.fnSimTrendGetInstance;
            trendMemory.fnSimTrendGetScaleLeft = this.fnSimTrendGetScaleLeft;
            trendMemory.fnSimTrendGetScaleRight = this.fnSimTrendGetScaleRight;
            trendMemory.fnSimTrendGetChannelsAnalog = this.fnSimTrendGetChannelsAnalog;
            trendMemory.fnSimTrendGetChannelsDigital = this.fnSimTrendGetChannelsDigital;
            trendMemory.fnSimTrendGetCycleTime = this.fnSimTrendGetCycleTime;
            trendMemory.fnSimTrendGetAbsTime = this.fnSimTrendGetAbsTime;
            trendMemory.fnSimTrendGetAnalogColor = this.fnSimTrendGetAnalogColor;
            trendMemory.fnSimTrendGetAnalogMin = this.fnSimTrendGetAnalogMin;
            trendMemory.fnSimTrendGetAnalogMax = this.fnSimTrendGetAnalogMax;
            trendMemory.fnSimTrendGetAnalogVisible = this.fnSimTrendGetAnalogVisible;
            trendMemory.fnSimTrendGetAnalogName = this.fnSimTrendGetAnalogName;
            trendMemory.fnSimTrendGetAnalog = this.fnSimTrendGetAnalog;
            trendMemory.fnSimTrendGetDigital = this.fnSimTrendGetDigital;
            trendMemory.fnSimTrendGetDigitalColor = this.fnSimTrendGetDigitalColor;
            trendMemory.fnSimTrendGetDigitalVisible = this.fnSimTrendGetDigitalVisible;
            trendMemory.fnSimTrendGetDigitalName = this.fnSimTrendGetDigitalName;
            trendMemory.fnSimTrendRefresh = this.fnSimTrendRefresh;
            trendMemory.fnSimTrendGetSamples = this.fnSimTrendGetSamples;
            trendMemory.fnSimTrendGetCycle = this.fnSimTrendGetCycle;
            trendMemory.fnSimTrendGetName = this.fnSimTrendGetName;
          

            return trendMemory;
        }


        #endregion Clone

        #region Create

        /// <summary>
        /// Loads the native library and resolves every export by name. The as-cast leaves a field
        /// null when ProcAddress returns null or an object of another delegate type. The null
        /// checks in Cycle, ChangeCycle and Config depend on this.
        /// </summary>
        public void Create(int cycleCallTime, bool loadDLL)
        {

            dll.Load(PathX.ExePath("SimTrend_new.dll"));

            fnSimTrendConfig = dll.ProcAddress(typeof(dgSimTrendConfig), "SimTrendConfig") as dgSimTrendConfig;
            fnSimTrendConfigAnalog = dll.ProcAddress(typeof(dgSimTrendConfigAnalog), "SimTrendConfigAnalog") as dgSimTrendConfigAnalog;
            fnSimTrendConfigDigital = dll.ProcAddress(typeof(dgSimTrendConfigDigital), "SimTrendConfigDigital") as dgSimTrendConfigDigital;
            fnSimTrendConfigDialog = dll.ProcAddress(typeof(dgSimTrendConfigDialog), "SimTrendConfigDialog") as dgSimTrendConfigDialog;
            fnSimTrendChangeCycle = dll.ProcAddress(typeof(dgSimTrendChangeCycle), "SimTrendChangeCycle") as dgSimTrendChangeCycle;
            fnSimTrendCreateWindow = dll.ProcAddress(typeof(dgSimTrendCreateWindow), "SimTrendCreateWindow") as dgSimTrendCreateWindow;
            fnSimTrendMoveWindow = dll.ProcAddress(typeof(dgSimTrendMoveWindow), "SimTrendMoveWindow") as dgSimTrendMoveWindow;
            fnSimTrendCreate = dll.ProcAddress(typeof(dgSimTrendCreate), "SimTrendCreate") as dgSimTrendCreate;
            fnSimTrendToggleCursor = dll.ProcAddress(typeof(dgSimTrendToggleCursor), "SimTrendToggleCursor") as dgSimTrendToggleCursor;
            fnSimTrendGetCursor = dll.ProcAddress(typeof(dgSimTrendGetCursor), "SimTrendGetCursor") as dgSimTrendGetCursor;
            fnSimTrendCycle = dll.ProcAddress(typeof(dgSimTrendCycle), "SimTrendCycle") as dgSimTrendCycle;
            fnSimTrendExport = dll.ProcAddress(typeof(dgSimTrendExport), "SimTrendExport") as dgSimTrendExport;
            fnSimTrendExportTrendByType = dll.ProcAddress(typeof(dgSimTrendExportTrendByType), "SimTrendExportTrendByType") as dgSimTrendExportTrendByType;
            fnSimTrendImport = dll.ProcAddress(typeof(dgSimTrendImport), "SimTrendImport") as dgSimTrendImport;
            fnSimTrendTogglePause = dll.ProcAddress(typeof(dgSimTrendTogglePause), "SimTrendTogglePause") as dgSimTrendTogglePause;
            fnSimTrendGetPause = dll.ProcAddress(typeof(dgSimTrendGetPause), "SimTrendGetPause") as dgSimTrendGetPause;
            fnSimTrendCopy = dll.ProcAddress(typeof(dgSimTrendCopy), "SimTrendCopy") as dgSimTrendCopy;
            fnSimTrendReset = dll.ProcAddress(typeof(dgSimTrendReset), "SimTrendReset") as dgSimTrendReset;
            fnSimTrendNozoom = dll.ProcAddress(typeof(dgSimTrendNozoom), "SimTrendNozoom") as dgSimTrendNozoom;
            fnSimTrendGetZoom = dll.ProcAddress(typeof(dgSimTrendGetZoom), "SimTrendGetZoom") as dgSimTrendGetZoom;
            fnSimTrendGetInstance = dll.ProcAddress(typeof(dgSimTrendGetInstance), "SimTrendGetInstance") as dgSimTrendGetInstance;
            fnSimTrendGetScaleLeft = dll.ProcAddress(typeof(dgSimTrendGetScaleLeft), "SimTrendGetScaleLeft") as dgSimTrendGetScaleLeft;
            fnSimTrendGetScaleRight = dll.ProcAddress(typeof(dgSimTrendGetScaleRight), "SimTrendGetScaleRight") as dgSimTrendGetScaleRight;
            fnSimTrendGetChannelsAnalog = dll.ProcAddress(typeof(dgSimTrendGetChannelsAnalog), "SimTrendGetChannelsAnalog") as dgSimTrendGetChannelsAnalog;
            fnSimTrendGetChannelsDigital = dll.ProcAddress(typeof(dgSimTrendGetChannelsDigital), "SimTrendGetChannelsDigital") as dgSimTrendGetChannelsDigital;
            fnSimTrendGetCycleTime = dll.ProcAddress(typeof(dgSimTrendGetCycleTime), "SimTrendGetCycleTime") as dgSimTrendGetCycleTime;
            fnSimTrendGetAbsTime = dll.ProcAddress(typeof(dgSimTrendGetAbsTime), "SimTrendGetAbsTime") as dgSimTrendGetAbsTime;
            fnSimTrendGetAnalogColor = dll.ProcAddress(typeof(dgSimTrendGetAnalogColor), "SimTrendGetAnalogColor") as dgSimTrendGetAnalogColor;
            fnSimTrendGetAnalogMin = dll.ProcAddress(typeof(dgSimTrendGetAnalogMin), "SimTrendGetAnalogMin") as dgSimTrendGetAnalogMin;
            fnSimTrendGetAnalogMax = dll.ProcAddress(typeof(dgSimTrendGetAnalogMax), "SimTrendGetAnalogMax") as dgSimTrendGetAnalogMax;
            fnSimTrendGetAnalogVisible = dll.ProcAddress(typeof(dgSimTrendGetAnalogVisible), "SimTrendGetAnalogVisible") as dgSimTrendGetAnalogVisible;
            fnSimTrendGetAnalogName = dll.ProcAddress(typeof(dgSimTrendGetAnalogName), "SimTrendGetAnalogName") as dgSimTrendGetAnalogName;
            fnSimTrendGetAnalog = dll.ProcAddress(typeof(dgSimTrendGetAnalog), "SimTrendGetAnalog") as dgSimTrendGetAnalog;
            fnSimTrendGetDigital = dll.ProcAddress(typeof(dgSimTrendGetDigital), "SimTrendGetDigital") as dgSimTrendGetDigital;
            fnSimTrendGetDigitalColor = dll.ProcAddress(typeof(dgSimTrendGetDigitalColor), "SimTrendGetDigitalColor") as dgSimTrendGetDigitalColor;
            fnSimTrendGetDigitalVisible = dll.ProcAddress(typeof(dgSimTrendGetDigitalVisible), "SimTrendGetDigitalVisible") as dgSimTrendGetDigitalVisible;
            fnSimTrendGetDigitalName = dll.ProcAddress(typeof(dgSimTrendGetDigitalName), "SimTrendGetDigitalName") as dgSimTrendGetDigitalName;
            fnSimTrendRefresh = dll.ProcAddress(typeof(dgSimTrendRefresh), "SimTrendRefresh") as dgSimTrendRefresh;
            fnSimTrendGetSamples = dll.ProcAddress(typeof(dgSimTrendGetSamples), "SimTrendGetSamples") as dgSimTrendGetSamples;
            fnSimTrendGetCycle = dll.ProcAddress(typeof(dgSimTrendGetCycle), "SimTrendGetCycle") as dgSimTrendGetCycle;
            fnSimTrendGetName = dll.ProcAddress(typeof(dgSimTrendGetName), "SimTrendGetName") as dgSimTrendGetName;


            // Only runs if the create export was found. The native trend is reset first, then
            // created with the caller's cycle time and the current channel counts (3 analog and 2
            // digital after a reset). Finally it gets the cycle step chosen by m_iCycleTime, which
            // is 1000 by default.
            if (fnSimTrendCreate != null)
            {
                fnSimTrendReset();
                m_iTrendInstance = fnSimTrendCreate(cycleCallTime, m_iChannelsAnalog, m_iChannelsDigital);
                ChangeCycle(m_iCycleTime);
            }

        }

        /// <summary>
        /// Forwards to the two-argument overload with the flag set to true.
        /// </summary>
        public void Create(int cycleCallTime)
        {
            Create(cycleCallTime, true);
        }


        #endregion  Create

        #region Cycle

        /// <summary>
        /// Sends the current value buffers to the native library. Does nothing until Create has
        /// bound the cycle export.
        /// </summary>
        public void Cycle()
        {
            if (fnSimTrendCycle != null)
            {
                fnSimTrendCycle(m_fAnalog, m_sDigital);
            }
        }

        #endregion Cycle
        

        #region GetInstance
        /// <summary>
        /// Returns 0 while the cycle export is unbound, for example before Create. Otherwise it
        /// returns what the native instance query reports.
        /// </summary>
        public int GetInstance()
        {
            if (fnSimTrendCycle != null)
            {
                return fnSimTrendGetInstance();
            }
            return 0;

        }
        #endregion GetInstance

        #region  ChangeCycle
        /// <summary>
        /// iCycleTime is an index into Cycletime: index 0 sends 100 and index 7 sends 20000. While
        /// the export is bound, an index outside 0 to 7 throws IndexOutOfRangeException before the
        /// native call.
        /// </summary>
        public void ChangeCycle(int iCycleTime)
        {
            if (fnSimTrendChangeCycle != null)
            {
                fnSimTrendChangeCycle( Cycletime[iCycleTime]);
            }
        }
        #endregion  ChangeCycle

        #region Config

        /// <summary>
        /// Pushes the whole managed mirror to the native trend. Scales and time mode go first, then
        /// all 12 analog and all 22 digital slots, regardless of the active channel counts.
        /// </summary>
        public void Config()
        {
            if (fnSimTrendConfig != null)
            {
                fnSimTrendConfig(m_iScaleLeft, m_iScaleRight, m_bAbsTime ? 1 : 0);

                for (int i = 0; i < c_iCountAnalog; i++)
                {
                    // ColorTranslator.ToWin32 puts red in the low byte, so pure blue goes out as
                    // 0x00FF0000. Min and max are sent unchanged as floats.
                    fnSimTrendConfigAnalog(
                        i,
                        m_bVisibleAnalog[i] ? 1 : 0,
                        m_stNameAnalog[i],
                        ColorTranslator.ToWin32(m_tColorAnalog[i]),
                        m_fAnalogMin[i],
                        m_fAnalogMax[i]);
                }

                for (int i = 0; i < c_iCountDigital; i++)
                {
                    // Digital channels carry no range, only the slot index, visibility, name and
                    // colour.
                    fnSimTrendConfigDigital(
                        i,
                        m_bVisibleDigital[i] ? 1 : 0,
                        m_stNameDigital[i],
                        ColorTranslator.ToWin32(m_tColorDigital[i]));
                }
            }


        }
        #endregion Config

        #region ConfigDialog
        /// <summary>
        /// Opens the native configuration dialog owned by the given form's window handle. Nothing
        /// here copies changes made there back into the fields; GetSettings does that.
        /// </summary>
        public void ConfigDialog(Form tParent)
        {
            fnSimTrendConfigDialog(tParent.Handle);
        }
        #endregion ConfigDialog

        #region CreateWindow
        public void CreateWindow(Form tParent)
        {
            // The TrendForm is created around a new Form, and Show returns at once without waiting
            // for it to close.
            TrendForm tForm = new TrendForm(new Form());

            // The form receives this object itself, not a copy, so it sees later changes to the
            // settings and buffers.
            tForm.tMemory = this;


            tForm.Show();

        }
  
        #endregion CreateWindow

        #region GetSettings
        /// <summary>
        /// Reads the native trend's current state back into the fields, overwriting the managed
        /// settings. It must follow Create, because each query delegate is called without a null
        /// check.
        /// </summary>
        public void GetSettings()
        {
            m_stName = fnSimTrendGetName();
            m_bAbsTime = fnSimTrendGetAbsTime();
            m_iScaleLeft = fnSimTrendGetScaleLeft();
            m_iScaleRight = fnSimTrendGetScaleRight();
            m_iChannelsAnalog = fnSimTrendGetChannelsAnalog();
            m_iChannelsDigital = fnSimTrendGetChannelsDigital();
            m_iSamples = fnSimTrendGetSamples();
            m_iCycle = fnSimTrendGetCycle();
            // m_fAnalog is passed to the native query to be filled in place. The array reference
            // does not change, so an object built with the copy constructor, which shares it, also
            // sees the result.
            fnSimTrendGetAnalog(m_fAnalog);

            for (int i = 0; i < c_iCountAnalog; i++)
            {
                // The Win32 colour integer holds red in bits 0-7, green in bits 8-15 and blue in
                // bits 16-23. For example, 0x00FF8000 decodes to red 0, green 128, blue 255. This
                // FromArgb overload sets alpha to 255.
                m_tColorAnalog[i] = Color.FromArgb(
                    (fnSimTrendGetAnalogColor(i) & 0xFF),
                    ((fnSimTrendGetAnalogColor(i) >> 8) & 0xFF),
                    ((fnSimTrendGetAnalogColor(i) >> 16) & 0xFF)
                    );

                m_stNameAnalog[i] = fnSimTrendGetAnalogName(i);

                // Any nonzero native value counts as visible.
                m_bVisibleAnalog[i] = fnSimTrendGetAnalogVisible(i) != 0;

                m_fAnalogMin[i] = fnSimTrendGetAnalogMin(i);

                m_fAnalogMax[i] = fnSimTrendGetAnalogMax(i);

            }

            // The digital buffer is passed to the native query in the same way as the analog one.
            fnSimTrendGetDigital(m_sDigital);

            for (int i = 0; i < c_iCountDigital; i++)
            {
                // Same colour decoding as for analog channels, again calling the native colour
                // query three times per channel.
                m_tColorDigital[i] = Color.FromArgb(
                    (fnSimTrendGetDigitalColor(i) & 0xFF),
                    ((fnSimTrendGetDigitalColor(i) >> 8) & 0xFF),
                    ((fnSimTrendGetDigitalColor(i) >> 16) & 0xFF)
                    );
                m_stNameDigital[i] = fnSimTrendGetDigitalName(i);
                m_bVisibleDigital[i] = fnSimTrendGetDigitalVisible(i) != 0;

            }
        }
        #endregion GetSettings

        #region calcCycleTimeIntern
        /// <summary>
        /// Berechnung internen Wert der Cycletime
        /// </summary>
        private int calcCycleTimeIntern(int cycleTime)
        {
            // Searches down from the largest entry and returns the index of the largest table
            // value strictly below cycleTime. For example, 1500 returns 3 (1000), exactly 1000
            // returns 2 (500), and 25000 returns 7.
            for (int i = Cycletime.Length - 1; i > 0; i--)
            {
                if (cycleTime > Cycletime[i])
                {
                    return i;
                }
            }
            // Index 0 is never compared, so every input up to 200, including 0 and negatives, ends
            // here. For example, 150 and 200 both return 0.
            return 0; // 0 = niedrigste Cycetime
        }
        #endregion calcCycleTimeIntern

        #region resetSimTrendMemory
        /// <summary>
        /// Initialisiert Trenddaten
        /// </summary>
        public void resetSimTrendMemory(){

                // New arrays are allocated rather than cleared. Any object still holding the old
                // arrays, such as a copy sharing the value buffers, keeps them and no longer
                // shares with this one.
                m_tColorAnalog= new Color[c_iCountAnalog];
                m_tColorDigital= new Color[c_iCountDigital];
                m_stNameAnalog= new string[c_iCountAnalog];
                m_stNameDigital= new string[c_iCountDigital];
                m_bVisibleAnalog= new bool[c_iCountAnalog];
                m_bVisibleDigital= new bool[c_iCountDigital];
                m_sDigital= new Int16[c_iCountDigital];
                m_fAnalogMin = new float[c_iCountAnalog];
                m_fAnalogMax = new float[c_iCountAnalog];
                m_fAnalog = new float[c_iCountAnalog];
                // Defaults are cycle index 3 (1000 in Cycletime), scales 0 and 1, relative time,
                // and 3 analog and 2 digital active channels. m_stName is left as it was.
                m_iCycleTime = 3;
                m_bAbsTime = false;
                m_iScaleLeft = 0;
                m_iScaleRight = 1;
                m_iChannelsAnalog = 3;
                m_iChannelsDigital = 2;
                m_iTrendInstance = 0;
                m_iSamples = 0;
                m_iCycle = 0;

            // Every analog slot becomes black and visible, with a one-based name such as Analog 1
            // for index 0 and a range of 0 to 300.
            for (int i = 0; i < c_iCountAnalog; i++)
            {
                m_tColorAnalog[i] = Color.Black;
                m_stNameAnalog[i] = string.Format("Analog {0}", i + 1);
                m_bVisibleAnalog[i] = true;
                m_fAnalogMin[i] = 0.0f;
                m_fAnalogMax[i] = 300.0f;
            }
            // Digital slots get the same colour and visibility defaults, named Digital 1 to
            // Digital 22.
            for (int i = 0; i < c_iCountDigital; i++)
	        {
                m_tColorDigital[i] = Color.Black;
                m_stNameDigital[i] = string.Format("Digital {0}", i + 1);
                m_bVisibleDigital[i] = true;
            }
        }
        #endregion resetSimTrendMemory

    }
}
