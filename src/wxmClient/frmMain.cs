/*
 * Drives a mostly unattended exchange with a remote web service. On load it records the
 * executable's file version, creates the receive and send folders, and starts a timer. That
 * timer's tick runs a connection test, account creation when needed, check-in, upload and
 * download, then arms a second timer that exits the program. Settings such as the shipper account,
 * user and mode come from worldpro.ini beside the application and are reread at each step, so a
 * user written by account creation is seen by the later steps. Files move in fixed-size blocks
 * through one Service1 proxy, with retries, checksums and logging to both a log file and the
 * status box.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using wxmClient.com.dmtserv.ups;
using NorleRio;
using System.Security.Cryptography;

namespace wxmClient
{
    public partial class frmMain : Form
    {
        public static readonly string LOCAL_SENDDIR = "Send" + Path.DirectorySeparatorChar;
        public static readonly string LOCAL_RECVDIR = "Recv" + Path.DirectorySeparatorChar;
        /// <summary>
        /// Temporary downloads live in a Working folder nested inside the receive folder, so a
        /// finished file only moves between two folders under the same parent.
        /// </summary>
        public static readonly string LOCAL_TEMPRECVDIR = LOCAL_RECVDIR + "Working" + Path.DirectorySeparatorChar;

        /// <summary>
        /// Bytes per upload block. A 65000-byte file gives 65000/30000+1 = 3 blocks of 30000, 30000
        /// and 5000 bytes.
        /// </summary>
        private const int BLOCK_SIZE = 30000;
        /// <summary>
        /// Filled in by frmMain_Load and sent as WinxmitVersion in every check-in.
        /// </summary>
        private string FileVers = string.Empty;             // Current version of client EXE based on whatever the fileversion is of the EXE (NOTE: this is text)
        /// <summary>
        /// Every Log call writes here before updating the status box.
        /// </summary>
        private MessLog messLog = new MessLog("wxmClient.log");
        /// <summary>
        /// One proxy instance serves every service call made by the form.
        /// </summary>
        private Service1 service = new Service1();          //Create Object

        public frmMain()
        {
            InitializeComponent();
        }

        private bool CurrentCB;
        // Force Callback for prompt
        private bool ForceCallBack(bool Enable)
        {
            return CurrentCB;
        }
        #region INI I/O
        /// <summary>
        /// Each call opens worldpro.ini by path and writes one value, so no INIFile is kept between
        /// calls.
        /// </summary>
        void SetOneIni(string sec, string key, int val)
        {
            INIFile Ini = new INIFile(MessLog.ApplicationPath() + @"worldpro.ini");
            Ini.Write(sec, key, val.ToString());
        }
        void SetOneIni(string sec, string key, string val)
        {
            INIFile Ini = new INIFile(MessLog.ApplicationPath() + @"worldpro.ini");
            Ini.Write(sec, key, val);
        }
        /// <summary>
        /// Returns val when the key is missing or not an integer. TryParse sets ret to 0 on
        /// failure, so the default is put back; for example, a stored value of abc gives val.
        /// </summary>
        int GetOneIni(string sec, string key, int val)
        {
            INIFile Ini = new INIFile(MessLog.ApplicationPath() + @"worldpro.ini");
            string Val = Ini.Read(sec, key);
            int ret = val;
            if (!int.TryParse(Val, out ret))
            {
                ret = val;
            }
            return ret;
        }
        /// <summary>
        /// Unlike the other overload, val plays no part here: a missing or unparsable value comes
        /// back as 0 from TryParse.
        /// </summary>
        int GetOneIni(INIFile ini, string sec, string key, int val)
        {
            string Val = ini.Read(sec, key);
            int ret;
            int.TryParse(Val, out ret);
            return ret;
        }
        #endregion

        /// <summary>
        /// Build request structure. start by setting auth fields
        /// </summary>
        /// <param name="acctno">6 Char shipper no</param>
        /// <returns>Built Request structure</returns>
        private Request BuildRequest(string acctno)
        {
            // A fresh Request is built for each operation, and only Account changes between calls.
            Request ret = new Request();
            ret.Account = acctno;
            ret.UName = "YOUR_SERVICE_USERNAME";
            ret.Pass = "YOUR_SERVICE_PASSWORD";
            return ret;
        }
        private CheckInInfo BuildCheckIn(string user)
        {
            CheckInInfo ret = new CheckInInfo();
            INIFile Ini = new INIFile(MessLog.ApplicationPath() + @"worldpro.ini");
            // Read through the overload that ignores its default, so a missing Mode reads as 0 and
            // gives type C.
            int mode = this.GetOneIni(Ini, "System settings", "Mode", 0);
            ret.AType = (mode == 0) ? "C" : "E";        // Account type (C=Client, R=Receiver, E=NRF)
            // An empty user argument, as passed by the parameterless overload, falls back to the
            // ASYNC User key.
            if (user == String.Empty)
            {
                ret.User = Ini.Read("ASYNC", "User");
            }
            else
            {
                ret.User = user;
            }
            ret.Version = Ini.Read("System settings", "EXE Version");
            ret.MailboxId = Ini.Read("ASYNC", "MailboxID");
            // FileVers stays empty until frmMain_Load has run.
            ret.WinxmitVersion = this.FileVers;
            return ret;
        }
        private CheckInInfo BuildCheckIn()
        {
            return BuildCheckIn(String.Empty);
        }
        void Log(string mess)
        {
            // The log file is written first, then the status box. DoEvents lets the form repaint
            // while the long, synchronous service calls keep the UI thread busy.
            messLog.Flush(mess);
            txtStatus.AppendText(mess + "\r\n");
            Application.DoEvents();
        }
        void Log(string mess, params object[] args)
        {
            // mess is a String.Format pattern, so any literal braces in it must be doubled.
            Log(String.Format(mess, args));
        }

        /// <summary>
        /// Upload One File to UPS
        /// </summary>
        /// <param name="fn">Filename to Upload</param>
        /// <param name="account">6 Char account number</param>
        /// <param name="destFn">Destination File Name</param>
        /// <param name="dest">Path on server in UPS CAlled Dest</param>
        /// <param name="ext">Recommended Extension</param>
        /// <param name="delOnSuccess">true to delete file on Success</param>
        /// <returns>true on success</returns>
        private bool UploadOne(string fn, string account, string destFn, string dest, string ext, bool delOnSuccess)
        {
            // Returns true only when the server accepted every block. Open failures, a failed
            // start, a failed block and exceptions all return false.
            bool ret = false;
            FileStream fs = null;
            DateTime StartTime = DateTime.Now;
            int blockCt = 1;
            try
            {
                FileInfo f = new FileInfo(fn);
                // One more block than the whole blocks keeps the progress bar in step with what is
                // sent. An exact multiple such as 60000 bytes needs 3 blocks, the last one empty,
                // because a short read is what marks the end.
                blockCt = (int)(f.Length / BLOCK_SIZE) + 1;
                // FileShare.ReadWrite lets the file be opened while another process still has it
                // open for writing.
                fs = new FileStream(fn, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            }
            catch (Exception Ex)
            {
                Log("Failed to open {0}, {1}", fn, Ex.Message);
            }
            if (fs != null)
            {
                try
                {
                    Log("Starting Upload of {0}", Path.GetFileName(fn));
                    prgBar.Maximum = blockCt;
                    prgBar.Value = 0;
                    prgBar.Visible = true;
                    Application.DoEvents();
                    byte[] buf = new byte[BLOCK_SIZE];
                    bool done = false;
                    int blockNo = 0;
                    Request req = this.BuildRequest(account);
                    // The test tries-- >= 0 allows four attempts: the checks see 3, 2, 1 and 0,
                    // and stop at -1. The block loop below uses the same pattern.
                    int tries = 3;
                    int fileID = -99, stat;
                    while ((tries-- >= 0) && (fileID < 0))
                    {
                        try
                        {
                            // A negative id means the server refused the start. A valid id names
                            // this upload in every UploadBlock call.
                            fileID = service.StartUploadEx(req, destFn, dest, ext);
                            if (fileID < 0)
                            {
                                Log("Error: StartUpload returned {0}, retrying...", fileID);
                            }
                        }
                        catch (Exception Ex)
                        {
                            Log("StartUpload Excp: {0}", Ex.Message);
                            Log("Retrying...");
                        }
                    }
                    if (fileID < 0)
                    {
                        Log("Error: StartUpload failed with {0}", fileID);
                    }
                    else
                    {
                        int readLen;
                        ushort CRC;
                        do
                        {
                            readLen = fs.Read(buf, 0, buf.Length);
                            // The CRC covers only the readLen bytes actually read, and is computed
                            // before the buffer is trimmed.
                            CRC = CRC16.CRC16_ccitt(buf, 0, readLen);
                            // A read shorter than BLOCK_SIZE, including a zero-byte read at end of
                            // file, marks the final block. The buffer is shrunk so only the real
                            // bytes are sent, and done tells the server the file is complete.
                            done = (readLen < buf.Length);
                            if (done)
                            {
                                Array.Resize<byte>(ref buf, readLen);
                            }
                            // Retries restart for each block, and a status of 1 is the only one
                            // taken as success.
                            tries = 3; stat = -99;
                            while (tries-- >= 0 && (stat != 1))
                            {
                                try
                                {
                                    stat = service.UploadBlock(req, fileID, blockNo, CRC, done, buf);
                                    if (stat != 1)
                                    {
                                        Log("Block error {0} retrying...", stat);
                                    }
                                }
                                catch (Exception Ex)
                                {
                                    Log("UploadBlock Excp: {0}", Ex.Message);
                                    if (Ex.InnerException != null)
                                    {
                                        Log("Inner Excp: {0}", Ex.InnerException.Message);
                                    }
                                    Log("Retrying...");
                                }
                            }
                            // blockNo is incremented before the failure message, so that message
                            // counts blocks from 1 while the server saw them counted from 0.
                            blockNo++;
                            prgBar.PerformStep();
                            Application.DoEvents();
                            if (stat != 1)
                            {
                                Log("Block {0} failed with code {1}", blockNo, stat);
                            }
                        } while (!done && (stat == 1));
                        // Closed here, before the optional delete, and set to null so the finally
                        // block does not close it again.
                        fs.Close(); 
                        fs = null;
                        if (stat == 1)
                        {
                            Log("Upload Successful TS: {0}", DateTime.Now.Subtract(StartTime).TotalSeconds);
                            if (delOnSuccess)
                            {
                                // Only a fully uploaded file is deleted; a failed one stays for a
                                // later run.
                                File.Delete(fn);
                            }
                            ret = true;
                        }
                        else
                        {
                            Log("File Upload of {1} Failed! TS: {0}", DateTime.Now.Subtract(StartTime).TotalSeconds, Path.GetFileName(fn));
                        }
                    }
                }
                catch (Exception Ex)
                {
                    Log("Exception Uploading: {0}", Ex.Message);

                }
                finally
                {
                    // The progress bar is hidden on every path, including exceptions.
                    prgBar.Visible = false;
                    if (fs != null)
                    {
                        fs.Close();
                    }
                }
            }
            return ret;
        }
        //---------------------------------------------
        #region EventHandlers
        private void mnuUpload_Click(object sender, EventArgs e)
        {
            // The item is disabled while the upload runs so that a click processed during Log's
            // DoEvents cannot start a second upload.
            mnuUpload.Enabled = false;
            INIFile Ini = new INIFile(MessLog.ApplicationPath() + @"worldpro.ini");
            string ShippNo = Ini.Read("Shipper Information", "UPSAccount");
            // The shipper account must be exactly six characters; otherwise nothing is uploaded.
            if (ShippNo.Length != 6)
            {
                Log("Invalid Shipper in worldpro.ini");
            }
            else
            {
                // upload worldpro.ini
                string User = Ini.Read("ASYNC", "User");
                // The configuration files are sent only once a user exists. Each goes under the
                // user's name with .tmp, and the real extension is passed separately. wpsystem.ini
                // and shipper.dbf are optional, and none of these results stops the shipment
                // uploads below.
                if (User.Length > 0)
                {
                    UploadOne(MessLog.ApplicationPath() + @"worldpro.ini", ShippNo, User + ".tmp", @"c:\inetpub\wwwroot\AcctFiles\worldpro\", ".ini", false);
                    string FnWPSys = MessLog.ApplicationPath() + @"wpsystem.ini";
                    if (File.Exists(FnWPSys))
                    {
                        UploadOne(FnWPSys, ShippNo, User + ".tmp", @"c:\inetpub\wwwroot\AcctFiles\wpsystem\", ".ini", false);
                    }
                    string FnShipDBF = MessLog.ApplicationPath() + @"shipper.dbf";
                    if (File.Exists(FnShipDBF))
                    {
                        UploadOne(FnShipDBF, ShippNo, User + ".tmp", @"c:\inetpub\wwwroot\AcctFiles\shipper\", ".dbf", false);
                    }
                }
                // Shipment files come from the send folder under the application path. Each is
                // named from the account and a timestamp to hundredths of a second, so account
                // 123456 gives 123456_ followed by 16 digits and .tmp. Each file is deleted after
                // a successful upload.
                string[] fn = Directory.GetFiles(MessLog.ApplicationPath() + "send", "*.obrazo");
                foreach (string one in fn)
                {
                    // fn = The Fully Qualified Filename To Send
                    // ShippNo = 6 Char Account
                    // String.Format = Destination File Name
                    if (!UploadOne(one, ShippNo, String.Format("{0}_{1}.tmp", ShippNo, DateTime.Now.ToString("yyyyMMddHHmmssff")), @"c:\inetpub\ftproot\mailups", ".obrazo", true))
                    {
                        // The failed file and any files after it stay in the folder for the next
                        // run.
                        break;  // break out of loop if an Upload Fails
                    }

                }
            }
            mnuUpload.Enabled = true;
        }

        private void mnuExit_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void mnuTest_Click(object sender, EventArgs e)
        {
            mnuTest.Enabled = false;
            try
            {
                Log("Starting Connection Test");
                DateTime testStart = DateTime.Now;
                INIFile Ini = new INIFile(MessLog.ApplicationPath() + @"worldpro.ini");
                string ShippNo = Ini.Read("Shipper Information", "UPSAccount");
                if (ShippNo.Length != 6)
                {
                    Log("Invalid Shipper in worldpro.ini");
                }
                else
                {
                    Request req = this.BuildRequest(ShippNo);
                    // A false return and an exception are logged differently, and neither stops
                    // the timer sequence that calls this method.
                    if (service.Test(req) == true)
                    {
                        Log("Connection Test Successful TS: {0}", DateTime.Now.Subtract(testStart).TotalSeconds);
                    }
                    else
                    {
                        Log("Connection Test returned false TS: {0}", DateTime.Now.Subtract(testStart).TotalSeconds);
                    }
                }
            }
            catch (Exception Ex)
            {
                Log("Test Failed with exception: {0}", Ex.Message);
            }
            finally
            {
                mnuTest.Enabled = true;
            }
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            string assPath = System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase;
            // CodeBase is a file URI, so it is turned into a local path before the version
            // resource is read.
            string myPath = new Uri(assPath).LocalPath;
            //Collects information about a file on the host computer. 
            System.Diagnostics.FileVersionInfo v = System.Diagnostics.FileVersionInfo.GetVersionInfo(myPath);
            FileVers = v.FileVersion;
            //Sets the apps text to have the FileVers appended to the end which then would show up as setting our apps title to...  UPS Connect v~
            this.Text = this.Text + " v" + FileVers;
            // Created under MessLog.ApplicationPath(), where downloads write and shipment files are
            // looked for, whatever the current working directory is.
            Directory.CreateDirectory(MessLog.ApplicationPath() + LOCAL_RECVDIR);
            // CreateDirectory does nothing when the folder already exists, so these calls are safe
            // to repeat on every start.
            Directory.CreateDirectory(MessLog.ApplicationPath() + LOCAL_TEMPRECVDIR);
            Directory.CreateDirectory(MessLog.ApplicationPath() + @"send");
            // The work starts from a timer tick rather than here, so the form can appear before
            // the long service calls begin.
            tmrStart.Enabled = true;
        } //End of (Form Load)

        /// <summary>
        /// The timer is disabled on its first tick so the sequence runs once, even while Log's
        /// DoEvents calls process pending messages.
        /// </summary>
        private void tmrStart_Tick(object sender, EventArgs e)
        {
            /*Use the tmrStart to start a timer to first (Test) then (check in) then finally upload*/
            tmrStart.Enabled = false;
            // empty our status text on form (Test, Check In, Upload, NewAccount)
            txtStatus.Text = String.Empty;
            bool importOnly = false;
            bool Force = false;
            // Every argument is checked, including element 0, which holds the program path. An
            // argument ending in i, in any case, sets import-only, and one ending in f sets force;
            // for example, /I sets import-only.
            string[] CmdLines = Environment.GetCommandLineArgs();
            if (CmdLines.Length > 1)
            {
                foreach (string Cmd in CmdLines)
                {
                    if (Cmd.ToLower().EndsWith("i"))
                    {
                        importOnly = true;          // No callSvc from Import.EXE
                    }
                    if (Cmd.ToLower().EndsWith("f"))
                    {
                        Force = true;               // Force execution from Outlook
                    }
                }
            }

            //If statements to CheckIn and Autoupload if the send DIR in WP had an identified files ending in ".obrazo" or if the Import program had not run
            if (!importOnly)
            {
                string[] dlFn = Directory.GetFiles(MessLog.ApplicationPath() + @"send", "*.obrazo");
                // With force set, the sequence runs only if shipment files are waiting; without
                // force, it always runs. Import-only skips it entirely.
                if ((dlFn.Length > 0) || (!Force))
                {
                    mnuTest_Click(null, null);
                    INIFile INI = new INIFile(MessLog.ApplicationPath() + @"worldpro.ini");
                    string user = INI.Read("ASYNC", "User");
                    // An empty user, or one containing an underscore, triggers account creation
                    // before anything else.
                    if ((user.Length == 0) || user.Contains("_"))
                    {
                        mnuNewAccount_Click(null, null);
                    }
                    // The user is read again because mnuNewAccount_Click stores the new one only
                    // when its check-in succeeds. If the user is still empty, check-in, upload and
                    // download are all skipped.
                    user = INI.Read("ASYNC", "User");
                    if (user.Length > 0)
                    {
                        mnuCheckIn_Click(null, null);
                        mnuUpload_Click(null, null);
                        mnuDownload_Click(null, null);
                    }
                }
            }

            // resume timer and close us after .5 second
            tmrEnd.Enabled = true;
        }

        private void tmrEnd_Tick(object sender, EventArgs e)
        {
            // Disabled first so the tick cannot repeat while Application.Exit runs.
            tmrEnd.Enabled = false;
            Application.Exit();
        }

        /// <summary>
        /// Set by a declined prompt or by the prompt timeout and never cleared. Once set, no
        /// further download is made and the count message is not logged.
        /// </summary>
        private bool userDidNotAccept = false;

        private bool UserAccept()
        {
            bool ret = true;
            // The ten-second timer keeps ticking while MessageBox runs its modal loop. If no
            // answer comes in time, tmrError_Tick logs, sets userDidNotAccept and exits the
            // application.
            tmrError.Interval = 10000;
            tmrError.Enabled = true;
            if (MessageBox.Show("UPS Connect is receiving an update... Accept?", "Important Update",
                MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) != System.Windows.Forms.DialogResult.Yes)
            {
                ret = false;
                userDidNotAccept = true;
            }
            tmrError.Enabled = false;
            return ret;
        }
        private string CalcMD5(string fn)
        {
            string ret = String.Empty;
            try
            {
                using (var md5 = MD5.Create())
                {
                    using (var stream = File.OpenRead(fn))
                    {
                        // BitConverter produces uppercase hex pairs joined by hyphens. The later
                        // comparison with the server hash is exact and case-sensitive, so the two
                        // formats must match.
                        ret = BitConverter.ToString(md5.ComputeHash(stream));
                    }
                }
            }
            catch (Exception Ex)
            {
                Log("CalcMD5() excp: {0} Fn: {1}", Ex.Message, fn);
            }
            return ret;
        }
        /// <summary>
        /// Both paths are made absolute, with relative ones resolved against the current directory.
        /// A trailing separator is added to the folder so Recv does not match a sibling such as
        /// Recv2. A name like ..\x resolves outside the folder and returns false, as does any path
        /// that makes GetFullPath throw.
        /// </summary>
        private static bool IsInsideFolder(string path, string folder)
        {
            try
            {
                string full = Path.GetFullPath(path);
                string baseFull = Path.GetFullPath(String.IsNullOrEmpty(folder) ? "." : folder);
                if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    baseFull += Path.DirectorySeparatorChar;
                }
                return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Fetches file ndx of the object block by block into the temp folder, checks its MD5,
        /// acknowledges it and moves it into the receive folder. Returns true only when every one
        /// of these steps succeeds.
        /// </summary>
        private bool DownloadFile(Request req,
            ObjectHdr obj, int ndx)
        {
            bool ret = false;
            int stat = 0;
            bool cb = ForceCallBack(true);      // Force the Call Back
            Log("Receiving Object: '{0}' File: {1}", obj.Name, obj.Files[ndx].FileName);
            //Grab our WP directory and our file name as well as the extension and put that into a string
            string tmpFn = String.Format("{0}{1}{2}", MessLog.ApplicationPath(), LOCAL_TEMPRECVDIR, Path.ChangeExtension(obj.Files[ndx].FileName, ".tmp"));
            string recvFn = String.Format("{0}{1}{2}", MessLog.ApplicationPath(), LOCAL_RECVDIR, obj.Files[ndx].FileName);
            // A server-supplied name that would resolve outside either folder is refused before
            // any file is touched.
            if (!IsInsideFolder(tmpFn, MessLog.ApplicationPath() + LOCAL_TEMPRECVDIR) ||
                !IsInsideFolder(recvFn, MessLog.ApplicationPath() + LOCAL_RECVDIR))
            {
                Log("Download: invalid file name {0}", obj.Files[ndx].FileName);
                return ret;
            }
            // stat starts at 0 and is passed by reference, so each call both reads and updates it;
            // any negative value ends the loop.
            while (stat >= 0)
            {
                int Ln;
                byte[] Buf = service.GetFileBlock(req, obj.Files[ndx], ref stat, out Ln);
                //Check if our stat lengh is -2 if so: skip below if not continue as normal
                if (stat != -2)
                {
                    //Check if the stat length is 1 to make sure that our file transfers
                    if (stat == 1)
                    {
                        // When the service reports 1, any existing temp file is removed first, so
                        // the file is rebuilt from this block onward.
                        File.Delete(tmpFn);
                    }
                    try
                    {
                        // Append mode adds each block to the end of the file, and the block
                        // returned with -1 is also written before the loop ends.
                        using (FileStream fs = new FileStream(tmpFn, FileMode.Append, FileAccess.Write))
                        {
                            fs.Write(Buf, 0, Ln);
                        }
                    }
                    catch
                    {
                        // A write failure becomes -3, which skips the final move below.
                        stat = -3;
                        break;
                    }
                }
                else
                {
                    Log("Download Error reading file!! {0}", tmpFn);
                    break;
                }
            }
            try
            {
                //Check for our file transfer complete response was -1 so this will just move our download from our temp to our recv folder
                if (stat == -1)
                {
                    // Check MD5
                    string DLMD5 = CalcMD5(tmpFn);
                    // Only -1 counts as a completed transfer; -2, -3 or an exception leaves the
                    // temp file in place and returns false. The file is acknowledged only after
                    // its MD5 matches, and moved only after the acknowledgement succeeds.
                    if (DLMD5 != obj.Files[ndx].Hash)
                    {
                        Log("Download MD5 mismatch Fn: {0}", tmpFn);
                    }
                    else if (service.AckFile(req, obj, obj.Files[ndx]))
                    {
                        if (File.Exists(recvFn))
                        {
                            // Any earlier copy is deleted because File.Move fails when the target
                            // already exists.
                            File.Delete(recvFn);
                        }
                        File.Move(tmpFn, recvFn);
                        Log("Download: {0} success", obj.Files[ndx].FileName);
                        ForceCallBack(cb);      // restore CallBack
                        ret = true;
                    }
                    else
                    {
                        Log("Download: {0} Ack failed", obj.Files[ndx].FileName);
                    }
                }
            }
            catch (Exception Ex)
            {
                Log("Download Move Excp: {0}", Ex.Message);
            }
            return ret;
        }
        /// <summary>
        /// Asks the service for a pending object for this user. If one is found, it downloads each
        /// of the object's files and returns how many succeeded.
        /// </summary>
        private int DownloadAll(string user, int mode)
        {
            bool showDlResults = true;
            Request req = this.BuildRequest(user);
            int ctDld = 0;
            ObjectHdr ObjH = null;
            try
            {
                // A null result, or an exception logged here, means nothing is waiting.
                ObjH = service.CheckForObject(req);
            }
            catch(Exception ex)
            {
                Log("CheckForObject Excp: {0}", ex.Message);
            }
            if (ObjH != null)
            {
                bool Accepted = true;
                // Mode 0 asks the user first; any other mode accepts without a prompt.
                if (mode == 0) Accepted = UserAccept();
                if (Accepted && !userDidNotAccept)
                {
                    // A failed file does not stop the object's remaining files.
                    for (int i = 0; i < ObjH.Files.Length; i++)
                    {
                        if (DownloadFile(req, ObjH, i))
                        {
                            ctDld++;
                        }
                    }
                }
            }
            // The ODTRIGGER keys are written on every call, whether or not an object was found:
            // Date gets the next day as yyyyMMdd, Random gets -1 and Offset gets 0.
            if (showDlResults)
            {
                // set the odt trigger to the next day (for purpose of when the next odt should be checked again)
                SetOneIni("ODTRIGGER", "Date", DateTime.Now.AddDays(1.0).ToString("yyyyMMdd"));
                SetOneIni("ODTRIGGER", "Random", -1);
                SetOneIni("ODTRIGGER", "Offset", 0);
            }
            return ctDld;
        }
        private void mnuDownload_Click(object sender, EventArgs e)
        {
            mnuDownload.Enabled = false;
            try
            {
                Log("Starting Download");
                INIFile Ini = new INIFile(MessLog.ApplicationPath() + @"worldpro.ini");
                string user = Ini.Read("ASYNC", "User");
                // Mode is read through the defaulting overload, so a missing or bad value means 0,
                // which prompts before downloading.
                int mode = this.GetOneIni("System settings", "Mode", 0);
                if (user.Length == 0)
                {
                    Log("Download Invalid User in worldpro.ini");
                }
                else
                {
                    int cnt = this.DownloadAll(user, mode);
                    // After a declined or timed-out prompt, the count is not logged.
                    if (!userDidNotAccept)
                    {
                        Log("Downloaded {0} files", cnt);
                    }
                }
            }
            catch (Exception ex)
            {
                Log("Excp Download: " + ex.Message);
            }
            finally
            {
                mnuDownload.Enabled = true;
            }
        }

        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {

        }

        private void mnuNewAccount_Click(object sender, EventArgs e)
        {
            mnuNewAccount.Enabled = false;
            INIFile ini = null;
            try
            {
                ini = new INIFile(MessLog.ApplicationPath() + @"worldpro.ini");
                string acctNo = ini.Read("Shipper Information", "UPSAccount");
                if (acctNo.Length != 6)
                {
                    Log("Invalid Shipper in worldpro.ini");
                }
                else
                {
                    Request req = this.BuildRequest(acctNo);
                    // The service creates a user name for the shipper account. It is stored in
                    // worldpro.ini only after a check-in with that name succeeds, so a failed
                    // check-in leaves the stored user unchanged.
                    string newUser = service.NewUser(req);
                    if (newUser.Length > 0)
                    {
                        CheckInInfo chk = this.BuildCheckIn(newUser);
                        CheckInResponse rslt = service.CheckIn(req, chk);
                        if (rslt.Success)
                        {
                            ini.Write("ASYNC", "User", newUser);
                            Log("NewUser for account {0} is {1}", acctNo, newUser);
                        }
                        else
                        {
                            Log("CheckIn() failed account {0} user {1}", acctNo, newUser);
                        }
                    }
                    else
                    {
                        Log("NewUser() failed to return an account");
                    }
                }
            }
            catch (Exception ex)
            {
                Log("Excp Download: " + ex.Message);
            }
            finally
            {
                mnuNewAccount.Enabled = true;
            }
        }

        private void tmrError_Tick(object sender, EventArgs e)
        {
            // Runs only while UserAccept's prompt is open, once its ten-second interval passes;
            // the application then exits without waiting for an answer.
            Log("User Failed to Respond to 'Accept Download?' request");
            tmrError.Enabled = false;
            userDidNotAccept = true;
            Application.Exit();
        }

        private void mnuCheckIn_Click(object sender, EventArgs e)
        {
            mnuCheckIn.Enabled = false;
            INIFile ini = null;
            try
            {
                Log("Starting Check In");
                ini = new INIFile(MessLog.ApplicationPath() + @"worldpro.ini");
                string acctNo = ini.Read("Shipper Information", "UPSAccount");
                string user = ini.Read("ASYNC", "User");
                if (acctNo.Length != 6)
                {
                    Log("Invalid Shipper in worldpro.ini");
                }
                else if (user.Length < 7)
                {
                    Log("Invalid User in worldpro.ini");
                }
                else
                {
                    Request req = this.BuildRequest(acctNo);
                    CheckInInfo chk = this.BuildCheckIn(user);
                    CheckInResponse rslt = service.CheckIn(req, chk);
                    if (rslt.Success)
                    {
                        Log("Check In succesful for account {0}", acctNo);
                    }
                    else
                    {
                        Log("CheckIn() failed account {0} user {1}", acctNo, user);
                    }
                }
            }
            catch (Exception ex)
            {
                Log("Excp Download: " + ex.Message);
            }
            finally
            {
                mnuCheckIn.Enabled = true;
            }
        }

        private void frmMain_ResizeEnd(object sender, EventArgs e)
        {
            // Keeps the progress bar 43 pixels narrower than the form as the user resizes it.
            prgBar.Size = new Size(this.Width - 43, prgBar.Height);
        }
        #endregion
    }
}
