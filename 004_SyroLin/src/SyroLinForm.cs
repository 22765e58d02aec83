/*
 * Builds and sets up the detector configuration window. The constructor creates the designer
 * controls and registers the form as a message filter for the application. It then places each
 * pair of alternative panels on the same spot, binds the sensor-display combo box to an enum, and
 * applies the product saved in the settings. It finishes by creating the IR worker and setting the
 * write-cal enables. FactoryModeUpdate switches the window to the non-factory layout. It then
 * turns some buttons back on according to bits in lOpt and, for silent mode, the current
 * detector's id. SetRepKillDateToDetKillDate copies the detector kill date into the second
 * kill-date picker, moving any past date up to the current time.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DALRERIX.Utilities;
using DALRERIX.Utilities.Extensions;
using IrCom;
using IrCom.Commands;
using IrCom.Commands.Request;
using IrCom.Commands.Response;
using DALRERIX.Controls;
using DALRERIX.Config;
using DALRERIX.Config.Interfaces;
using IBasicGas = DALRERIX.Config.Interfaces.IBasicGas;
using ISgcDetector = DALRERIX.Config.Interfaces.ISgcDetector;
using IDetector = DALRERIX.Config.Interfaces.IDetector;
using Ids = IrCom.Commands.Response.IdentifyResponse.Ids;

namespace SyroLin
{
    public partial class SyroLinForm : Form, IMessageFilter
	{
        #region Form Init
        /// <summary>
        /// Worker used for IR communication. It is readonly and assigned only in the constructor,
        /// after ProductSelect and before WriteCalSetEnables, so it is still null while
        /// ProductSelect runs.
        /// </summary>
        private readonly IrWorker _irWorker;
        /// <summary>
        /// Secondary tool windows held by the main form; like any reference field they start as
        /// null until assigned.
        /// </summary>
        private LogDownload _logDownloadForm;
        private FirmwareUpgrade _firmwareUpgradeForm;
        private Commands _commandForm;
        private Calibrate _calibrateForm;
       
		
		/// <summary>
		/// Detector configuration the form works on. FactoryModeUpdate reads its DetectorId
		/// whenever bit 4 of lOpt is set, so it must be assigned before that method runs with that
		/// bit on.
		/// </summary>
		private IDetector _detector;
        /// <summary>
        /// Option bit mask tested by FactoryModeUpdate. The value 2 turns the power-down button
        /// back on, and the value 4 allows the silent-mode buttons for three detector ids. It
        /// defaults to 0, so neither option applies until it is set.
        /// </summary>
        private int lOpt;

        /// <summary>
        /// Designer component container, filled by InitializeComponent.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// All control fields from here on are created by InitializeComponent and stay null until
        /// it has run. Fields ending in Lel, O2, Co or H2s follow one naming pattern per gas
        /// column.
        /// </summary>
        private ProgressBarLabel resultBar;
        private ToolTip toolTip;
        private Panel panelBottom;
        private Button writeButton;
        private Button readButton;
        private Button exitButton;
        private Panel panel2;
        private Panel basicPanelControls;
        private Label basicGasLabelLel;
        private Label basicGasLabelO2;
        private Label basicGasLabelCo;
        private Label basicGasLabelH2s;
        private Label label1;
        private CheckBox latching;
        private TextBoxSel fwVersion;
        private AlarmControl lowAlarmLel;
        private Label label2;
        private Label label3;
        private TextBoxSel serialNumber;
        private TextBoxSel userMsg;
        private AlarmControl highAlarmLel;
        private AlarmControl twaAlarmCo;
        private AlarmControl highAlarmCo;
        private AlarmControl lowAlarmCo;
        private AlarmControl stelAlarmCo;
        private Label stelLabelBasic;
        private Label label26;
        private AlarmControl stelAlarmH2s;
        private AlarmControl lowAlarmH2s;
        private AlarmControl twaAlarmH2s;
        private Label label24;
        private AlarmControl highAlarmH2s;
        private Label twaLabelBasic;
        private Panel basicHeader;
        private Label label4;
        private PictureBox pictureBox1;
        private Panel advPanel;
        private Panel advancedPanelControls;
        private Label advancedGasLabelLel;
        private NumericUpDownSel calGasLel;
        private Label advancedGasLabelO2;
        private Label advancedGasLabelCo;
        private Label label11;
        private Label advancedGasLabelH2s;
        private CheckBox autoZero;
        private CheckBox enabledLel;
        private CheckBox selfTestLockCheckbox;
        private Label label10;
        private AlarmControl bumpIntervalLel;
        private CheckBox maintNoticeCheckbox;
        private CheckBox safeCheckbox;
        private CheckBox irLockCheckbox;
        private Label sensorEnableLabel;
        private ComboBox twaMethod;
        private CheckBox enabledO2;
        private Label label23;
        private AlarmControl calIntervalLel;
        private NumericUpDownSel twaInterval;
        private Label label29;
        private NumericUpDownSel stelInterval;
        private AlarmControl calIntervalCo;
        private NumericUpDownSel calGasCo;
        private AlarmControl bumpIntervalCo;
        private Label label22;
        private Label label31;
        private AlarmControl calIntervalH2s;
        private CheckBox enabledCo;
        private Label label30;
        private CheckBox enabledH2s;
        private NumericUpDownSel calGasH2s;
        private Label label25;
        private AlarmControl bumpIntervalO2;
        private AlarmControl bumpIntervalH2s;
        private AlarmControl calIntervalO2;
        private Panel advancedHeader;
        private Label label39;
        private PictureBox pictureBox2;
        private Panel factoryPanelControls;
        private Panel factoryBody;
        private Label factoryGasLabelLel;
        private Label label32;
        private Label label34;
        private Label label35;
        private Label h2sLabelFactory;
        private Label label37;
        private Label label41;
        private Label label43;
        private Label label44;
        private Panel factoryHeader;
        private Label label46;
        private PictureBox pictureBox3;
        private Panel formWindowPanel;
        /// <summary>
        /// The basic, advanced and factory panels are each split into four gas panels with the same
        /// suffixes as their controls.
        /// </summary>
        private Panel basicLel;
        private Panel basicO2;
        private Panel basicCo;
        private Panel basicH2s;
        private Panel advancedLel;
        private Panel advancedO2;
        private Panel advancedCo;
        private Panel advancedH2s;
        private Panel factoryH2s;
        private AlarmControl highAlarmO2;
        private NumericUpDownSel calGasO2;
        private AlarmControl lowAlarmO2;
        private CheckBox deadZoneCheckbox;
        private CheckBox debugLogCheckBox;
        private CheckBox quietCheckBox;
        private CheckBox irDebugCheckBox;
        private DateTimePicker killDate;
        private NumericUpDownSel tempCompZero2H2s;
        private NumericUpDownSel tempCompZero1H2s;
        private NumericUpDownSel tempCompZero0H2s;
        private Label label38;
        private Label label33;
        private NumericUpDownSel minZeroAdcH2s;
        private NumericUpDownSel minSensitivityH2s;
        private NumericUpDownSel sensorGainH2s;
        private Label label45;
        private Label label42;
        private NumericUpDownSel maxZeroAdcH2s;
        private NumericUpDownSel selfTestFailLimitH2s;
        private NumericUpDownSel spanTimeH2s;
        private NumericUpDownSel deadZoneZeroPosMaxH2s;
        private NumericUpDownSel deadZoneZeroPosMinH2s;
        private NumericUpDownSel deadZoneZeroNegH2s;
        private NumericUpDownSel scaleFactorH2s;
        private NumericUpDownSel sensorMaxH2s;
        private NumericUpDownSel adcMaxMvH2s;
        private NumericUpDownSel adcMaxCountH2s;
        private Label label57;
        private Label label56;
        private Label label55;
        private Label label54;
        private Label label53;
        private Label label52;
        private Label label51;
        private Label label50;
        private Label label49;
        private Label label48;
        private Label label47;
        private NumericUpDownSel tauH2s;
        private NumericUpDownSel sensitivityH2s;
        private NumericUpDownSel spanH2s;
        private NumericUpDownSel zeroH2s;
        private NumericUpDownSel crossSensLelH2s;
        private NumericUpDownSel crossSensO2H2s;
        private NumericUpDownSel crossSensCoH2s;
        private NumericUpDownSel crossSensH2sH2s;
        private NumericUpDownSel selfTestIntervalH2s;
        private Label label63;
        private Label label62;
        private Label label61;
        private Label label60;
        private Label label59;
        private Label label58;
        private Label label65;
        private Label label64;
        private Panel factoryLel;
        private NumericUpDownSel tauLel;
        private NumericUpDownSel sensitivityLel;
        private NumericUpDownSel spanLel;
        private NumericUpDownSel zeroLel;
        private NumericUpDownSel crossSensLelLel;
        private NumericUpDownSel crossSensO2Lel;
        private NumericUpDownSel crossSensCoLel;
        private NumericUpDownSel crossSensH2sLel;
        private NumericUpDownSel selfTestIntervalLel;
        private NumericUpDownSel selfTestFailLimitLel;
        private NumericUpDownSel spanTimeLel;
        private NumericUpDownSel deadZoneZeroPosMaxLel;
        private NumericUpDownSel deadZoneZeroPosMinLel;
        private NumericUpDownSel deadZoneZeroNegLel;
        private NumericUpDownSel scaleFactorLel;
        private NumericUpDownSel sensorMaxLel;
        private NumericUpDownSel adcMaxMvLel;
        private NumericUpDownSel adcMaxCountLel;
        private NumericUpDownSel maxZeroAdcLel;
        private NumericUpDownSel minZeroAdcLel;
        private NumericUpDownSel minSensitivityLel;
        private NumericUpDownSel sensorGainLel;
        private NumericUpDownSel tempCompZero2Lel;
        private NumericUpDownSel tempCompSpan2Lel;
        private NumericUpDownSel tempCompZero1Lel;
        private NumericUpDownSel tempCompSpan1Lel;
        private NumericUpDownSel tempCompZero0Lel;
        private NumericUpDownSel tempCompSpan0Lel;
        private Panel factoryO2;
        private NumericUpDownSel tauO2;
        private NumericUpDownSel sensitivityO2;
        private NumericUpDownSel spanO2;
        private NumericUpDownSel zeroO2;
        private NumericUpDownSel crossSensLelO2;
        private NumericUpDownSel crossSensO2O2;
        private NumericUpDownSel crossSensCoO2;
        private NumericUpDownSel crossSensH2sO2;
        private NumericUpDownSel selfTestIntervalO2;
        private NumericUpDownSel selfTestFailLimitO2;
        private NumericUpDownSel spanTimeO2;
        private NumericUpDownSel deadZoneZeroPosMaxO2;
        private NumericUpDownSel deadZoneZeroPosMinO2;
        private NumericUpDownSel deadZoneZeroNegO2;
        private NumericUpDownSel scaleFactorO2;
        private NumericUpDownSel sensorMaxO2;
        private NumericUpDownSel adcMaxMvO2;
        private NumericUpDownSel adcMaxCountO2;
        private NumericUpDownSel maxZeroAdcO2;
        private NumericUpDownSel minZeroAdcO2;
        private NumericUpDownSel minSensitivityO2;
        private NumericUpDownSel sensorGainO2;
        private NumericUpDownSel tempCompZero2O2;
        private NumericUpDownSel tempCompSpan2O2;
        private NumericUpDownSel tempCompZero1O2;
        private NumericUpDownSel tempCompSpan1O2;
        private NumericUpDownSel tempCompZero0O2;
        private NumericUpDownSel tempCompSpan0O2;
        private Panel factoryCo;
        private NumericUpDownSel tauCo;
        private NumericUpDownSel sensitivityCo;
        private NumericUpDownSel spanCo;
        private NumericUpDownSel zeroCo;
        private NumericUpDownSel crossSensLelCo;
        private NumericUpDownSel crossSensO2Co;
        private NumericUpDownSel crossSensCoCo;
        private NumericUpDownSel crossSensH2sCo;
        private NumericUpDownSel selfTestIntervalCo;
        private NumericUpDownSel selfTestFailLimitCo;
        private NumericUpDownSel spanTimeCo;
        private NumericUpDownSel deadZoneZeroPosMaxCo;
        private NumericUpDownSel deadZoneZeroPosMinCo;
        private NumericUpDownSel deadZoneZeroNegCo;
        private NumericUpDownSel scaleFactorCo;
        private NumericUpDownSel sensorMaxCo;
        private NumericUpDownSel adcMaxMvCo;
        private NumericUpDownSel adcMaxCountCo;
        private NumericUpDownSel maxZeroAdcCo;
        private NumericUpDownSel minZeroAdcCo;
        private NumericUpDownSel minSensitivityCo;
        private NumericUpDownSel sensorGainCo;
        private NumericUpDownSel tempCompZero2Co;
        private NumericUpDownSel tempCompSpan2Co;
        private NumericUpDownSel tempCompZero1Co;
        private NumericUpDownSel tempCompSpan1Co;
        private NumericUpDownSel tempCompZero0Co;
        private NumericUpDownSel tempCompSpan0Co;
        private NumericUpDownSel eventLogOffset;
        private Label label66;
        private NumericUpDownSel numIrConnects;
        private NumericUpDownSel numCalibrations;
        private NumericUpDownSel numEvents;
        private NumericUpDownSel numBumps;
        private NumericUpDownSel dataLogLast;
        private NumericUpDownSel numAutoOffs;
        private NumericUpDownSel dataLogOldest;
        private NumericUpDownSel numPowerOns;
        private NumericUpDownSel dataLogOffset;
        private NumericUpDownSel totalRunTime;
        private NumericUpDownSel calLogOffset;
        private NumericUpDownSel totalAlarmTime;
        private NumericUpDownSel bumpLogOffset;
        private Label label79;
        private Label label78;
        private Label label77;
        private Label label71;
        private Label label76;
        private Label label70;
        private Label label75;
        private Label label69;
        private Label label74;
        private Label label68;
        private Label label73;
        private Label label72;
        private Label label67;
        private NumericUpDownSel numUnexpectedOffs;
        private Label label80;
        /// <summary>
        /// Background worker component created by the designer.
        /// </summary>
        private BackgroundWorker irBgWorker;
        private CheckBox WriteCal;
        private NumericUpDownSel revisionLel;
        private NumericUpDownSel serialLel;
        private NumericUpDownSel revisionO2;
        private NumericUpDownSel serialO2;
        private NumericUpDownSel revisionCo;
        private NumericUpDownSel serialCo;
        private NumericUpDownSel revisionH2s;
        private NumericUpDownSel serialH2s;
        private Label label6;
        private Label label5;
        private Panel calPanelLel;
        private Panel calPanelO2;
        private Panel calPanelCo;
        private Panel calPanelH2s;
        private NumericUpDownSel lastCalLel;
        private NumericUpDownSel lastBumpLel;
        private NumericUpDownSel lastCalO2;
        private NumericUpDownSel lastBumpO2;
        private NumericUpDownSel lastCalCo;
        private NumericUpDownSel lastBumpCo;
        private NumericUpDownSel lastCalH2s;
        private NumericUpDownSel lastBumpH2s;
        private CheckBox predictionLel;
        private CheckBox predictionO2;
        private CheckBox predictionCo;
        private CheckBox predictionH2s;
        private Label label7;
        private Label languageLabel;
        private ComboBox languageComboBox;
        private CheckBox serialWriteCheckBox;
        private NumericUpDownSel sensorMinLel;
        private NumericUpDownSel sensorMinO2;
        private NumericUpDownSel sensorMinCo;
        private NumericUpDownSel sensorMinH2s;
        private Label label9;
        private CheckBox codeProtect;
        private TextBox battery;
        private Label label84;
        private Label label81;
        private Label label20;
        private Label label21;
        private Label label16;
        private NumericUpDownSel lelByVolConvert;
        private CheckBox lelByVol;
        private CheckBox offLock;
        private NumericUpDownSel deadZoneSpanLel;
        private NumericUpDownSel deadZonePercentLel;
        private NumericUpDownSel deadZoneSpanO2;
        private NumericUpDownSel deadZonePercentO2;
        private NumericUpDownSel deadZoneSpanCo;
        private NumericUpDownSel deadZonePercentCo;
        private NumericUpDownSel deadZoneSpanH2s;
        private NumericUpDownSel deadZonePercentH2s;
        private Label label83;
        private Label label82;
        private TextBox lastCalAttemptLel;
        private NumericUpDownSel lastTauLel;
        private NumericUpDownSel lastSensLel;
        private TextBox lastCalAttemptO2;
        private NumericUpDownSel lastTauO2;
        private NumericUpDownSel lastSensO2;
        private TextBox lastCalAttemptCo;
        private NumericUpDownSel lastTauCo;
        private NumericUpDownSel lastSensCo;
        private TextBox lastCalAttemptH2s;
        private NumericUpDownSel lastTauH2s;
        private NumericUpDownSel lastSensH2s;
        private Label label87;
        private Label label86;
        private Label label85;
        private ToolStrip MenuBarToolStrip;
        private ToolStripSplitButton productSplitButton;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem mGCPumpToolStripMenuItem;
        private ToolStripMenuItem MgcSimpleToolStripMenuItem;
        private ToolStripSplitButton NewFILE;
        private ToolStripMenuItem openToolStripMenuItem1;
        private CheckBox lifeDisplayCheckBox;
        private CheckBox pumpTestCheckBox;
        private Panel batteryRemainPanel;
        private Label batRemainLabel;
        private Label label88;
        private CheckBox batRemainCheckBox;
        private CheckBox lifeRemainCheckBox;
        private NumericUpDownSel batteryRemain;
        private NumericUpDownSel lifeRemainDays;
        private NumericUpDownSel lifeRemainMonths;
        private Panel factPanelMgcPump;
        private TextBox pump;
        private NumericUpDownSel pumpBlockPressureAdc;
        private NumericUpDownSel pumpDutyCal;
        private Label label90;
        private Label label91;
        private Label label92;
        private Label label93;
        private Label label94;
        private Panel factPanelMgc;
        private Panel factPanelMgcSimple;
        private Label label105;
        private Label label104;
        private Label label103;
        private Label label102;
        private Label label101;
        private Label label100;
        private Label label99;
        private Label label98;
        private Label label95;
        private Label label97;
        private NumericUpDownSel tempMax;
        private NumericUpDownSel tempMin;
        private NumericUpDownSel tempTimeMax;
        private NumericUpDownSel tempTimeWarm;
        private NumericUpDownSel tempTimeCold;
        private NumericUpDownSel tempTimeMin;
        private NumericUpDownSel totalMaintLedTime;
        private NumericUpDownSel totalIrTime;
        private NumericUpDownSel totalBacklightTime;
        private NumericUpDownSel totalStorageTime;
        private Label label96;
        private NumericUpDownSel totalPumpRunTime;
        private Label batRemainLabelY;
        private Label label106;
        private Label label89;
        private Panel lifeRemainPanel;
        private NumericUpDownSel selfTestInterval;
        private ComboBox sensorDisplay;
        private Panel advPanelSgc;
        private Label label8;
        private CheckBox sgcHideBumpLed;
        private Panel advPanelMgc;
        private ToolStripMenuItem toolStripMenuItem2;
        private Panel factoryPanelSgc;
        private NumericUpDownSel sgcSensorMax;
        private NumericUpDownSel sgcBatLimit2;
        private NumericUpDownSel sgcBatLimit1;
        private Label label12;
        private NumericUpDownSel tempCompSpan2H2s;
        private NumericUpDownSel tempCompSpan1H2s;
        private NumericUpDownSel tempCompSpan0H2s;
        private Label label40;
        private NumericUpDownSel sgcAlarmTime;
        private Label label17;
        private NumericUpDownSel sgcTempComp2;
        private NumericUpDownSel sgcTempComp1;
        private NumericUpDownSel sgcDeadZone;
        private NumericUpDownSel sgcTempComp0;
        private NumericUpDownSel sgcSensorBase;
        private Label label36;
        private Label label28;
        private Label label107;
        private Label label27;
        private CheckBox sgcHibernate;
        private NumericUpDownSel sgcLastBump;
        private Label label117;
        private NumericUpDownSel sgcTau;
        private Label label114;
        private NumericUpDownSel sgcLastPeak;
        private NumericUpDownSel sgcTestCount;
        private NumericUpDownSel sgcMinSpan;
        private Label label116;
        private Label label110;
        private Label label113;
        private NumericUpDownSel sgcLastCal;
        private NumericUpDownSel sgcTestTime;
        private NumericUpDownSel sgcSpan;
        private Label label115;
        private Label label109;
        private Label label112;
        private NumericUpDownSel sgcAlarmCount;
        private NumericUpDownSel sgcZero;
        private Label label108;
        private Label label111;
        private Panel factoryPanelMgc;
        private ComboBox sgcSensorType;
        private Label typeLabel;
        private Label sgcSensorTypeLabel;
        private ToolStripMenuItem toolStripMenuItem7;
        private ToolStripMenuItem toolStripMenuItem8;
        private ToolStripMenuItem toolStripMenuItem9;
        private ToolStripMenuItem toolStripMenuItem10;
        private ToolStripMenuItem toolStripMenuItem11;
        private ToolStripMenuItem toolStripMenuItem12;
        private ToolStripMenuItem toolStripMenuItem13;
        private ToolStripMenuItem detectorControltoolStripMenuItem;
        private ToolStripMenuItem pumpCalToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItem16;
        private ToolStripMenuItem toolStripMenuItem17;
        private ToolStrip fileStrip;
        private ToolStripButton logDownloadButton;
        private ToolStripButton firmwareUpgradeButton;
        private ToolStripButton calibrateButton;
        private ToolStripButton hibernateButton;
        private ToolStripMenuItem hibernateToolStrip;
        private ToolStripMenuItem toolStripMenuItem3;
        private TextBox sgcLastCalAttempt;
        private NumericUpDownSel sgcLastSpan;
        private NumericUpDownSel sgcLastSensitivity;
        private Label label15;
        private Label label14;
        private Label label13;
        private NumericUpDownSel sgcSensitivity;
        private Label label18;
        private Panel factPanelMgcSimpleDepassivation;
        private Label label19;
        private NumericUpDownSel depassivationDurationMs;
        private NumericUpDownSel depassivationPeriodS;
        private Label label118;
        private ToolStripMenuItem MenuItemLicense;
        private Label labelRepKillDate;
        private DateTimePicker dateTimePickeRepKillDate;
        private CheckBox lcdHasCh4Segment;
        private CheckBox mshaMode;
        private Button powerDownButton;
        private CheckBox mshaHwPresent;
        private Label activiyLedLabel;
        private Label activiyLedLabel2;
        private ActivityLedControl activityLedPeriod;
        private Label label119;
        private Button silentModeOnButton;
        private Button silentModeOffButton;
        private CheckBox silentCheckBox;
        private Label labelLifeRemainS;
        private NumericUpDownSel lifeRemainS;

        /// <summary>
        /// Win32 WindowFromPoint returns the handle of the window that contains the given screen
        /// point, or a null handle if no window is there.
        /// </summary>
        [DllImport( "user32.dll", EntryPoint = "WindowFromPoint" )]
        private static extern IntPtr WindowFromPoint( Point pt );

        /// <summary>
        /// Win32 SendMessage delivers a message to the window procedure of hWnd and returns only
        /// after that window has processed it, passing its result back.
        /// </summary>
        [DllImport( "user32.dll", EntryPoint = "SendMessage" )]
        private static extern IntPtr SendMessage( IntPtr hWnd, int msg, IntPtr wp, IntPtr lp );

        /// <summary>
        /// Start of Unix time, the base of the licence time stamps.
        /// </summary>
        private static readonly DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// State properties with private setters. They start as null, the enum's default value and
        /// false until some code in the class assigns them.
        /// </summary>
        private IrTransfer Transfer { get; set; }
        private IrWorkerState BusyState { get; set; }
        private bool UiUpdateActive { get; set; }

        /// <summary>
        /// Starts as (Ids)(-1) rather than the enum default of zero, so it equals no Ids member
        /// whose underlying value is zero or more.
        /// </summary>
        private Ids _irId = (Ids)( -1 );

        /// <summary>
        /// The version string is appended to the title bar. The rest of the constructor sets the
        /// initial layout in a fixed order: controls first, then product-dependent state, then the
        /// IR worker.
        /// </summary>
        public SyroLinForm( string version )
        {
            // Must run first, because every control referenced below is null until
            // InitializeComponent creates it.
            InitializeComponent();           

            // Registers this form's PreFilterMessage to see the messages of this thread's message
            // loop before they are dispatched. Nothing here removes the filter again.
            Application.AddMessageFilter(this);
			// SpecifyKind only relabels the value and does not convert it, so the local clock
			// reading is marked as UTC. For example, a local 14:00 becomes 14:00 UTC.
			killDate.Value = DateTime.SpecifyKind( DateTime.Now, DateTimeKind.Utc );
            this.Text = "SyroLin " + version;
            // The chained assignment sets Visible first and then Enabled, both to true.
            MenuItemLicense.Enabled = MenuItemLicense.Visible = true;

            // Puts the pump-test checkbox exactly where the off-lock checkbox sits, so the two
            // controls share one position on the form.
            pumpTestCheckBox.Location = offLock.Location;

            #region GetOpt and FormatInit
            // Each assignment stacks one panel over another: the simple factory panel over the MGC
            // factory panel, and the SGC panels over their MGC counterparts.
            factPanelMgcSimple.Location = factPanelMgc.Location;
            advPanelSgc.Location        = advPanelMgc.Location;
            factoryPanelSgc.Location    = factoryPanelMgc.Location;

            // The chained assignment gives both factory panels Fill docking, so whichever one is
            // showing fills its parent container.
            factoryPanelSgc.Dock = factoryPanelMgc.Dock = DockStyle.Fill;
            

            // The Format handler replaces the text shown for each item with the enum value's
            // description, while the bound item stays an SgcDisplay. The direct cast relies on
            // every item being an SgcDisplay, which the DataSource below guarantees. The handler
            // is attached before binding, so the items already show formatted text when the list
            // is first filled.
            sensorDisplay.Format        += ( sender, e ) => e.Value = ( (SgcDisplay) e.Value ).GetDescription();
            // Enum.GetValues returns every SgcDisplay member as a boxed enum value, and these
            // become the list items and selected values.
            sensorDisplay.DataSource    = Enum.GetValues( typeof( SgcDisplay ) );

            // Turns on the horizontal scrollbar of the main window panel and makes it visible.
            formWindowPanel.HorizontalScroll.Enabled = formWindowPanel.HorizontalScroll.Visible = true;

            // The saved product setting is stored as a number and cast to Ids before being
            // applied. Any value can be cast, so an unknown number reaches ProductSelect
            // unchanged.
            ProductSelect( (Ids)Properties.Settings.Default.productSelect );

            // Runs after ProductSelect, so this checkbox always starts cleared, whatever state
            // ProductSelect left it in.
            mshaHwPresent.Checked = false;
            #endregion
            _irWorker = new IrWorker();

            // Runs last, once the product is set and the IR worker exists.
            WriteCalSetEnables();
		}
        /// <summary>
        /// Copies the detector kill date into the second kill-date picker and never lets it start
        /// in the past. For example, a kill date of yesterday puts the current time in the picker,
        /// and a date next year is copied as it is. The checked state of the picker is copied as
        /// well.
        /// </summary>
        void SetRepKillDateToDetKillDate()
        {
            // The time is marked as UTC the same way as in the constructor. DateTime comparison
            // uses only the tick count, so the comparison below is a plain clock-reading
            // comparison.
            var now = DateTime.SpecifyKind( DateTime.Now, DateTimeKind.Utc );
            dateTimePickeRepKillDate.Value = ( killDate.Value > now ) ? killDate.Value : now;
            dateTimePickeRepKillDate.Checked = killDate.Checked;
        }
        /// <summary>
        /// Always sets the non-factory layout first. It hides or locks the factory-only controls,
        /// the second kill-date picker and the detector-control and pump-cal menu items. Only after
        /// that does it turn on the optional buttons allowed by lOpt, so each call starts from the
        /// same hidden state.
        /// </summary>
        void FactoryModeUpdate()
        {
            // Set to false on every call, whatever its earlier value was.
            Opt.FactoryMode = false;
            labelRepKillDate.Visible = false;
            dateTimePickeRepKillDate.Visible = dateTimePickeRepKillDate.Enabled = false;
            powerDownButton.Visible = powerDownButton.Enabled = false;
            silentModeOnButton.Visible = silentModeOnButton.Enabled = false;
            silentModeOffButton.Visible = silentModeOffButton.Enabled = false;
            // Makes the serial number display-only in this layout.
            serialNumber.ReadOnly = true;
            factoryPanelControls.Visible = false;
            serialWriteCheckBox.Visible = false;
            // Moves the life-display checkbox to the auto-zero checkbox's position, so it sits in
            // that slot while the factory controls are hidden.
            lifeDisplayCheckBox.Location = autoZero.Location;
            // The chained assignment hides and disables both menu items in a single statement.
            detectorControltoolStripMenuItem.Visible = pumpCalToolStripMenuItem.Visible =
              detectorControltoolStripMenuItem.Enabled = pumpCalToolStripMenuItem.Enabled = false;
            // The life-remaining month and day inputs stay visible but cannot be edited. The
            // life-remaining checkbox and the battery-remaining panel are hidden completely.
            lifeRemainMonths.Enabled = lifeRemainDays.Enabled = false;
            lifeRemainCheckBox.Visible = batteryRemainPanel.Visible = false;
            sgcSensorType.Enabled = false;
            // The simple clip product entry stays visible in the product menu even in this layout.
            MgcSimpleToolStripMenuItem.Visible = true;

            // Tests bit value 2. For example, lOpt = 6 (binary 110) passes this test and the bit-4
            // test below, while lOpt = 5 (binary 101) passes only the bit-4 test.
            if((lOpt & 2) == 2)
            {
                powerDownButton.Visible = powerDownButton.Enabled = true;
            }

            // The silent mode option is enabled for detector_id 6, 7 and 8.
            if((lOpt & 4) == 4)
            {
                // DetectorId is compared as a uint against the three clip ids. Any other detector
                // keeps the silent-mode buttons hidden even when bit 4 is set, and _detector must
                // be non-null here.
                if(_detector.DetectorId == (uint)Ids.MultiGasClip|| _detector.DetectorId== (uint)Ids.MultiGasClipSimple || _detector.DetectorId== (uint)Ids.MultiGasClipPump)
                {
                    silentModeOnButton.Visible = silentModeOnButton.Enabled = true;
                    silentModeOffButton.Visible = silentModeOffButton.Enabled = true;
                }
            }

            // Redraws the main window panel after all the visibility and location changes above.
            formWindowPanel.Refresh();
        }
        #endregion
    }
}
