/*
 * Writes a structural model's input text to a .txt file, optionally launches an external solver on
 * it (carat.exe for Carat++ models, or a separate process for Kratos models), and reads the
 * solver's text output back into the model as a Grasshopper component. SolveInstance chooses the
 * working folder and writes the input. It then either blocks the canvas while the solver runs, or,
 * in anti-freeze mode, runs Carat++ on a background task whose continuation loads results and
 * re-triggers the solution. LoadResults drives the parsers: ReadGP, ReadCPIDs and ReadCPPositions
 * scan the .georhino.txt file, and ReadResultDatabase fills Gauss points and control points from
 * the .post.res file. AssignResultsFromCollapsedPoints and AssignGPToElements then attach that
 * data to the elements. StoreModel and LoadDataBase act as a cache across solves: a completed load
 * stores a model copy and clears the flag, and every run request sets it again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Linq;
using System.Threading.Tasks;

using Grasshopper;
using Grasshopper.Kernel;
using Rhino;
using Rhino.PlugIns;
using Rhino.Geometry;
using TeDaSharp.UserData;
using Quarelin.StructuralElements;
using Quarelin.Postprocessing;
using Quarelin.Utilities;


namespace Quarelin.Preprocessing

{
    /// <summary>
    /// Grasshopper calls SolveInstance many times, so everything that must survive between solves
    /// lives in the fields below, and the boolean flags coordinate those calls.
    /// </summary>
    public class GHRunAnalysis : GH_Component
    {
        /// <summary>
        /// Result model rebuilt at the end of each completed LoadResults. LoadResults hands it back
        /// while LoadDataBase is false, and the anti-freeze path emits it directly.
        /// </summary>
        public Quarelin.StructuralElements.StructuralModel StoreModel;
        public Process process;
        /// <summary>
        /// When false, solver processes start with UseShellExecute off and no console window. The
        /// value is toggled from the context menu and saved with the document.
        /// </summary>
        public Boolean showWindow = true;
        /// <summary>
        /// True makes LoadResults reparse the result files from disk. Every run request sets it,
        /// and a completed load clears it, so later solves with unchanged results reuse StoreModel.
        /// </summary>
        public bool LoadDataBase = true; 
        /// <summary>
        /// Highest load case number met while reading the last .post.res file; -1 means no result
        /// header was read.
        /// </summary>
        public int LastLoadCaseSolved = -1;
        /// <summary>
        /// Selects the background-task path in SolveInstance. It starts false, is switched from the
        /// context menu and is persisted by Write and Read.
        /// </summary>
        bool antiFreeze;
        /// <summary>
        /// Set just before a new solution is triggered with results ready; the next SolveInstance
        /// consumes it by emitting StoreModel and errorReport and returning at once.
        /// </summary>
        bool callOnCanvas;
        /// <summary>
        /// True between starting the background Carat++ task and its continuation running; while
        /// set, anti-freeze solves skip all work.
        /// </summary>
        bool isSolving;
        /// <summary>
        /// Set after a blocking Carat++ run so that the following solve keeps the "Analysis
        /// completed!" nickname instead of resetting it; that solve clears it again.
        /// </summary>
        bool naniFreeze;
        /// <summary>
        /// Lines from out.err shown on the second output. It starts as a single empty string so the
        /// output is never empty before the first read.
        /// </summary>
        List<string> errorReport = new List<string>() { "" };

        /// <summary>
        /// Initializes a new instance of the GHRunAnalysis class.
        /// </summary>
        public GHRunAnalysis()

            : base("IGA Solver", "SolveIGA", "Solve Isogeometric Analysis Model", "Quarelin", "Model")
        {
            showWindow = true;
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        /// 

    protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Item access: DA.GetData reads this into a StructuralModel, and SolveInstance stops
            // while it is unset.
            pManager.AddGenericParameter("Analysis Model", "M", "Analysis Model", GH_ParamAccess.item);
            // An empty default means the working folder is taken from the location of the saved
            // .gh file.
            pManager.AddTextParameter("Path", "P", "Location of file (optional)", GH_ParamAccess.item, "");
            // Defaults to false, so a newly placed component only loads results that already exist
            // on disk and never starts a solver.
            pManager.AddBooleanParameter("Run", "R", "Set Boolean to Start Analysis Process with =true", GH_ParamAccess.item, false);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Receives either the freshly loaded model or the cached StoreModel, depending on
            // which path SolveInstance took.
            pManager.AddGenericParameter("ResultModel", "M", "Result Model", GH_ParamAccess.item);         
            // List access; it gets the lines of out.err, or null when no result files exist yet.
            pManager.AddTextParameter("Error Report", "E", "Error Report", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When HasExpired reports true, the user gets a modal box and a warning on every
            // solve. The later checks of the same call skip writing the input file, deleting old
            // results and starting a solver, while existing result files can still be loaded.
            if (UtilitiesClass.HasExpired())
            {
                System.Windows.Forms.MessageBox.Show("It will not be possible to refresh your analysis.\nYou will still be able to access old analysis results.\n \nPlease update Quarelin via www.structural-plugin.example.", "PlugIn Quarelin - Your version is expired", System.Windows.Forms.MessageBoxButtons.OK);
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "PlugIn needs to be updated. Please visit www.structural-plugin.example.");
            }

            // Anti-freeze mode spreads one analysis over several solves: one writes input and
            // starts the task, the continuation loads results and re-triggers, and the next solve
            // only emits the stored data.
            if (antiFreeze) 
            {
                // Emit-only pass: results were already loaded by the continuation or by the no-run
                // branch below, so the inputs are not read again and nothing is recomputed.
                if (callOnCanvas)
                {
                    callOnCanvas = false;
                    DA.IncrementIteration();
                    DA.SetData(0, StoreModel);
                    DA.SetDataList(1, errorReport);
                    // Repaints so the output wires and display pick up the newly set data.
                    Instances.RedrawAll();

                    return; //Stop Solver
                }
                
                // While the background task runs, every re-solve falls past this block and leaves
                // the outputs unset until the continuation clears isSolving.
                if (!isSolving)
                {
                    //Recieves does not collections-Inputs (no 3dmodel, just text/integers)
                    DA.DisableGapLogic();

                    //Set up model and check for updates
                    StructuralModel model = new StructuralModel();
                    string localFilePath = "";
                    bool run = false;
                    // Returning without output keeps the component idle until an upstream model
                    // arrives.
                    if (!DA.GetData(0, ref model))
                    {
                        return; //wait until the input model is completed
                    }
                    DA.GetData(1, ref localFilePath);
                    // Without a Run value the solve stops, so a run cannot be started by default.
                    if (!DA.GetData(2, ref run))
                    {
                        return;
                    }

                    //Read Input
                    List<string> model_text = model.InputText;

                    // An empty input text ends the solve, except in the expired case, where the
                    // rest runs but writes no files and starts no solver.
                    if ((model_text.Count == 0) && !UtilitiesClass.HasExpired()) { return; }; //no text, do nothing

                    // Resets the nickname left by a previous run so the component shows it is idle
                    // again.
                    this.NickName = "Run Analysis";
                    Instances.RedrawAll();

                    //_______________________________________________________________________________________
                    //Determine Path 

                    //Set Path to One Folder behind current file-location
                    string filepathGH = "";
                    string filepath = "";
                    // An explicit path gets a separator appended; for example, a Path of C:\runs
                    // gives C:\runs\ as the folder for every file below.
                    if (localFilePath != "")
                    {
                        filepath = localFilePath + System.IO.Path.DirectorySeparatorChar;
                    }
                    else
                    {
                        // Without an explicit path, the folder of the .gh document is used; an
                        // unsaved document has no FilePath, so the solve stops with an error.
                        filepathGH = this.OnPingDocument().FilePath;
                        if (filepathGH == null)
                        {
                            this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Safe .gh-file and refresh script to start the simulation!");
                            return;
                        }
                        // DirectoryInfo treats the file name as a last path segment, so Parent is
                        // the folder holding the file. For example, C:\work\model.gh gives
                        // C:\work\ as the working folder.
                        filepath = new System.IO.DirectoryInfo(filepathGH).Parent.FullName + System.IO.Path.DirectorySeparatorChar;
                    }
                    // LoadResults later builds the .georhino.txt, .post.res and
                    // .integration_domain.json paths from model.Path, so it must be set before any
                    // load.
                    model.Path = filepath;

                    //_______________________________________________________________________________________
                    //Set Names and Path
                    string pathInput = System.IO.Path.Combine(filepath, model.Name + ".txt");
                    if (pathInput != "")
                    {
                        // WriteAllLines replaces any existing file of the same name, so the solver
                        // always reads the current model text.
                        if (!UtilitiesClass.HasExpired()) { System.IO.File.WriteAllLines(pathInput, model_text); }
                    }
                    else
                    {
                        this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Quarelin was unable to stream input to file!");
                        return;
                    }

                    //Set Path
                    string pathResultPostRes = System.IO.Path.Combine(filepath, model.Name + ".post.res");
                    // Both this file and the .post.res file must exist for the no-run path to load
                    // anything; the first is parsed for Gauss points and the second for results.
                    string pathResultMesh = System.IO.Path.Combine(model.Path, model.Name + ".georhino.txt");

                    //Allow Overwrite (when not actively recalculating)
                    if (!run)
                    {
                        // Without a run request and without both result files there is nothing to
                        // show, so the model goes out marked unsolved with a null error list.
                        if (!System.IO.File.Exists(pathResultPostRes) || !System.IO.File.Exists(pathResultMesh))
                        {
                            model.IsSolved = false;
                            DA.SetData(0, model); //no result file, output no results
                            DA.SetDataList(1, null);
                            //Stop Solve
                            return;
                        }
                    }

                    // Run requested: remove old results, start the solver, and leave loading to
                    // the task continuation.
                    if (run)
                    {
                        string pathOutResOutPostRes = System.IO.Path.Combine(filepath, model.Name + ".post.res");

                        try
                        {

                            // Deleting the previous .post.res first means a later load cannot read
                            // results from an earlier run when the solver writes no new file.
                            if (System.IO.File.Exists(pathOutResOutPostRes) && !UtilitiesClass.HasExpired())
                            {
                                System.IO.File.Delete(pathOutResOutPostRes);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception from Exists or Delete ends the solve before a solver
                            // is launched.
                            this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "out.post.res could not be deleted!");
                            return;
                        }

                        if (!UtilitiesClass.HasExpired())
                        {

                            //Get pluginpath
                            string pluginPath = PlugIn.PathFromId(new Guid("ce983e9d-72de-4a79-8832-7c374e6e26de")).Replace("\\", "/");
                            int i = pluginPath.LastIndexOf("/");
                            // Keeps everything up to and including the last slash. For example,
                            // C:/Plugins/Q/Q.rhp gives C:/Plugins/Q/; a path with no slash gives i
                            // = -1 and an empty folder.
                            string plugindir = pluginPath.Substring(0, i + 1);

                            //Call Carat++
                            if (model.mIsCarat)
                            {
                                
                                try
                                {
                                    //Execute Carat++.exe with the .txt file in the background
                                    Task<bool> runCarat = new Task<bool>(() => runCaratAnalysis(plugindir, pathInput));

                                    //Load the results on the canvas thread once the solver has finished
                                    runCarat.ContinueWith(task =>
                                    {
                                        // runCaratAnalysis catches its own exceptions, so a normal
                                        // end carries the success flag in Result instead of a
                                        // Faulted status.
                                        if (task.Status == TaskStatus.RanToCompletion)
                                        {
                                            // A false result means starting or waiting for
                                            // carat.exe threw; only the nickname changes and the
                                            // outputs stay as they were.
                                            if (runCarat.Result)
                                            {
                                                this.NickName = "Analysis completed!";
                                                // Must be set before the new solution starts so that
                                                // the next SolveInstance takes the emit-only branch.
                                                callOnCanvas = true;
                                                // LoadDataBase was set to true synchronously after
                                                // the task started, so this call reparses the files
                                                // written by the solver and refreshes StoreModel.
                                                LoadResults(ref model);
                                                model.isUpdated = true;
                                                // Reads out.err from the same folder that carat.exe
                                                // was given the input from.
                                                errorReport = checkCaratErrorFile(filepath);
                                                // ExpireSolution(false) only marks the component as
                                                // expired; NewSolution then runs a document
                                                // solution, which calls SolveInstance with
                                                // callOnCanvas set.
                                                this.ExpireSolution(false);
                                                Instances.ActiveCanvas.Document.NewSolution(false);
                                            }
                                            else
                                            {
                                                this.NickName = "Analysis failed.";
                                                Instances.RedrawAll();
                                            }
                                            // Clearing the flag lets the next non-emit solve start
                                            // another run or load.
                                            isSolving = false;
                                            return;
                                        }

                                        // Covers exceptions thrown outside runCaratAnalysis's own
                                        // handler; the component is marked failed and solving
                                        // ends.
                                        if (task.Status == TaskStatus.Faulted)
                                        {
                                            this.NickName = "Analysis failed.";
                                            Instances.RedrawAll();
                                            isSolving = false;
                                        }
                                    }, TaskScheduler.FromCurrentSynchronizationContext());

                                    // Started only after the continuation is attached; carat.exe
                                    // then runs on a thread-pool thread while the canvas stays
                                    // responsive.
                                    runCarat.Start();

                                    this.NickName = "Solving...";
                                    Instances.RedrawAll();

                                    // Setting the flag after Start cannot race the continuation,
                                    // because that continuation is queued to this thread and
                                    // cannot run until SolveInstance returns.
                                    isSolving = true;
                                    
                                }
                                catch (Exception ex)
                                {
                                    // Reached only when creating, configuring or starting the task
                                    // throws; failures inside the solver process are reported by
                                    // runCaratAnalysis.
                                    this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "carat.exe not found!");
                                    return;
                                }
                            }
                            else if (model.mIsKratos)
                            {
                                // The Kratos branch is not moved to a task: it blocks the canvas
                                // even in anti-freeze mode.
                                try
                                {
                                    string kratosPath = System.IO.Path.Combine(plugindir, pathInput);
                                    
                                    ProcessStartInfo kprocess = new ProcessStartInfo();
                                    kprocess.FileName = kratosPath;

                                    // CreateNoWindow only takes effect when UseShellExecute is
                                    // false, so both are set together.
                                    if (showWindow == false)
                                    {
                                        kprocess.UseShellExecute = false;
                                        kprocess.CreateNoWindow = true;

                                    }

                                    Process kratos = Process.Start(kprocess);
                                    // WaitForExit holds the canvas thread until the process ends;
                                    // any exception here becomes a warning instead of stopping the
                                    // solve.
                                    kratos.WaitForExit();
                                }
                                catch
                                {
                                    this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No KRATOS files");
                                }
                            }
                        }

                        //Update DataBase
                        LoadDataBase = true;

                        // Returns without outputs; for Carat++ the continuation supplies them,
                        // while the Kratos results load on a later solve without a run request,
                        // because LoadDataBase is now true.
                        return;
                    }

                    //Otherwise: Write Results
                    if (LoadDataBase)
                    {
                        // No run requested and both result files exist: the files are parsed only
                        // while the cache is stale, and otherwise LoadResults keeps StoreModel.
                        LoadResults(ref model);
                        if (StoreModel != null) { StoreModel.isUpdated = true; } //activates display interface
                    }
                    
                    //Add Error Report
                    callOnCanvas = true;
                    // Together with callOnCanvas, ExpireSolution(true) causes an immediate new
                    // solve that emits StoreModel through the emit-only branch.
                    if (StoreModel != null) { StoreModel.IsSolved = true; }
                    ExpireSolution(true);
                }
            }
            else  //no antiFreeze
            {
                //Set up model and check for updates
                StructuralModel model = new StructuralModel();
                string localFilePath = "";
                bool run = false;
                // Blocking mode repeats the same input reading, folder choice and input writing as
                // the anti-freeze path.
                if (!DA.GetData(0, ref model))
                {
                    return; //wait until the input model is completed
                }
                DA.GetData(1, ref localFilePath);
                if (!DA.GetData(2, ref run))
                {
                    return;
                }

                //Read Input
                List<string> model_text = model.InputText;

                // As above, an empty input text stops the solve unless HasExpired reports true.
                if(model_text.Count == 0 && !UtilitiesClass.HasExpired()) { return; }; //no text, do nothing


                // After a blocking Carat++ run, this skip keeps the completion nickname for one
                // solve; any later solve resets it to "Run Analysis".
                if (!naniFreeze)
                {
                    this.NickName = "Run Analysis";
                    Instances.RedrawAll();
                }
                else {
                    naniFreeze = false;
                }


                //_______________________________________________________________________________________
                //Determine Path 

                //Set Path to One Folder behind current file-location
                string filepathGH = "";
                string filepath = "";
                // Same folder rule as above: an explicit Path with a separator appended, otherwise
                // the folder holding the saved .gh file.
                if (localFilePath != "")
                {
                    filepath = localFilePath + System.IO.Path.DirectorySeparatorChar;
                }
                else
                {
                    filepathGH = this.OnPingDocument().FilePath;
                    if (filepathGH == null)
                    {
                        this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Safe .gh-file and refresh script to start the simulation!");
                        return;
                    }
                    filepath = new System.IO.DirectoryInfo(filepathGH).Parent.FullName + System.IO.Path.DirectorySeparatorChar;
                }
                model.Path = filepath;

                //_______________________________________________________________________________________
                //Set Names and Path
                string pathInput = System.IO.Path.Combine(filepath, model.Name + ".txt");
                if (pathInput != "")
                {
                    // Rewrites the input file on every solve, even when only existing results are
                    // being loaded.
                    if (!UtilitiesClass.HasExpired()) { System.IO.File.WriteAllLines(pathInput, model_text); }
                }
                else
                {
                    this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Quarelin was unable to stream input to file!");
                    return;
                }

                //Set Path
                string pathResultPostRes = System.IO.Path.Combine(filepath, model.Name + ".post.res");
                string pathResultMesh = System.IO.Path.Combine(model.Path, model.Name + ".georhino.txt");
                

                //Allow Overwrite (when not actively recalculating)
                if (!run)
                {
                    // Missing results also clear naniFreeze so the nickname resets on the next
                    // solve.
                    if (!System.IO.File.Exists(pathResultPostRes) || !System.IO.File.Exists(pathResultMesh))
                    {
                        naniFreeze = false;
                        model.IsSolved = false;
                        DA.SetData(0, model); //no result file, output no results
                        DA.SetDataList(1, null);
                        //Stop Solve
                        return;
                    }
                }


                // Becomes true only when a solver process was started and waited for without an
                // exception; it decides whether the model is marked solved.
                bool solvedNew = false;


                //_______________________________________________________________________________________
                //Runs Analysis

                string pathOutResOutPostRes;

                if (run)
                {
                    //Delete out.post.res
                    //Check if there is a Carat file
                    pathOutResOutPostRes = System.IO.Path.Combine(filepath, model.Name + ".post.res");

                    try
                    {

                        // As in the anti-freeze path, old results are removed before the solver
                        // runs so they cannot be read as new ones.
                        if (System.IO.File.Exists(pathOutResOutPostRes) && !UtilitiesClass.HasExpired()) { System.IO.File.Delete(pathOutResOutPostRes); }
                    }
                    catch (Exception ex)
                    {
                        this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "out.post.res could not be deleted!");
                        return;
                    }

                    if (!UtilitiesClass.HasExpired())
                    {

                        //Get pluginpath
                        string pluginPath = PlugIn.PathFromId(new Guid("ce983e9d-72de-4a79-8832-7c374e6e26de")).Replace("\\", "/");
                        int i = pluginPath.LastIndexOf("/");
                        string plugindir = pluginPath.Substring(0, i + 1);

                        //Call Carat++
                        if (model.mIsCarat)
                        {
                            try
                            {
                                //Execute Carat++.exe with the .txt file

                                //Check if the file exists
                                String caratPath = System.IO.Path.Combine(plugindir, "carat.exe");
                                // A carat.exe next to the plug-in is preferred; otherwise the bare
                                // name is passed on and Process.Start has to locate it.
                                bool fileFound = System.IO.File.Exists(caratPath);
                                //If not, try to find it in the system's path
                                if (!fileFound) caratPath = "carat.exe";

                                ProcessStartInfo start = new ProcessStartInfo();
                                start.FileName = caratPath;
                                // Quotes keep an input path with spaces as a single argument.
                                start.Arguments = "\"" + pathInput + "\"";
                                if (showWindow == false)
                                {
                                    start.UseShellExecute = false;
                                    start.CreateNoWindow = true;

                                }
                            
                            // The nickname and repaint come before the blocking call so that the
                            // component already shows its solving state when the wait begins.
                            this.NickName = "Solving...";
                            Instances.RedrawAll();
                            // The canvas thread waits here for carat.exe to exit; the exit code is
                            // not inspected, so any completed process counts as solved.
                            Process.Start(start).WaitForExit();
             
                            this.NickName = "Analysis completed!";
                            Instances.RedrawAll();

                            // Keeps the completion nickname through the next solve; see the
                            // naniFreeze check above.
                            naniFreeze = true;

                                solvedNew = true;
                            }
                            catch (Exception ex)
                            {
                                // Any exception in this block, including a missing executable,
                                // ends the solve before results are loaded.
                                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "carat.exe not found!");
                                return;
                            }
                        }
                        else if (model.mIsKratos)
                        {
                            try
                            {
                                string kratosPath = System.IO.Path.Combine(plugindir, pathInput);

                                ProcessStartInfo kprocess = new ProcessStartInfo();
                                kprocess.FileName = kratosPath;

                                if (showWindow == false)
                                {
                                    kprocess.UseShellExecute = false;
                                    kprocess.CreateNoWindow = true;

                                }

                                Process kratos = Process.Start(kprocess);
                                kratos.WaitForExit();
                                // Marked solved once the process exits without an exception, as in
                                // the Carat++ branch.
                                solvedNew = true;
                            }
                            catch
                            {
                                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No KRATOS files");
                            }
                        }
                    }

                    //Update DataBase
                    LoadDataBase = true;

                }

                //read carat error file
                errorReport = checkCaratErrorFile(filepath);

                // IsSolved is only set here, never cleared; a solve without a run reaches this
                // point only when both result files exist.
                if (solvedNew)
                {
                    model.IsSolved = true;
                }
                //Read Results afterwards
                LoadResults(ref model);

                // Set after LoadResults, which on its cached path hands back StoreModel with
                // isUpdated false, so the emitted model always has the display flag on.
                model.isUpdated = true; //activates display interface
                model.ResultsLoaded = true;

                // The output model is the one LoadResults returned through ref, which may be the
                // cached StoreModel rather than the input object.
                DA.SetData(0, model);
                DA.SetDataList(1, errorReport); 
                
            }


        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.code_red;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("{c583c358-b23d-4390-9a7c-f42bc926da3e}"); }
        }

        /// <summary>
        /// Places the component in the primary section of the panel.
        /// </summary>
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.primary; }
        }

        //____________________________________________________________
        //Functions

        public bool runCaratAnalysis(string pluginPath, string pathInput)
        {
            // Used by the anti-freeze task: it locates carat.exe like the blocking path, runs it
            // on the input file, and reports through its return value instead of throwing.
            try
            {
                //Check if the file exists
                String caratPath = System.IO.Path.Combine(pluginPath, "carat.exe");
                // Looks for the executable in the plug-in folder passed in by the caller.
                bool fileFound = System.IO.File.Exists(caratPath);
                //If not, try to find it in the system's path
                if (!fileFound) caratPath = "carat.exe";

                ProcessStartInfo start = new ProcessStartInfo();

                start.FileName = caratPath;
                // The quoted path survives spaces as one argument.
                start.Arguments = "\"" + pathInput + "\"";
                // CreateNoWindow only applies when UseShellExecute is false, so both are set
                // together.
                if (showWindow == false)
                {
                    start.UseShellExecute = false;
                    start.CreateNoWindow = true;

                }
                // Blocks the task thread until carat.exe ends; the exit code is ignored, so true
                // means only that the process was started and waited for.
                Process.Start(start).WaitForExit();

                return true;
            }
            catch (Exception ex)
            {
                // Any exception, such as a missing executable, is reported as a component error
                // and turned into a false result for the continuation.
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "carat.exe not found!");
                return false;
            }
        }

        /// <summary>
        /// Reads out.err from the given folder into a list and returns it. There are three
        /// outcomes: a non-empty file gives its lines and a warning, an empty file gives null, and
        /// a missing or unreadable file gives a list holding one empty string.
        /// </summary>
        public List<String> checkCaratErrorFile(string folderLocation)
        {
            string[] output = { "" };
            List<String> possibleError = new List<string>();
            try
            {
                // ReadAllLines throws when the file is missing, which the catch below turns into
                // the one-empty-string list.
                output = System.IO.File.ReadAllLines(System.IO.Path.Combine(folderLocation, "out.err"));
                if (output.Length != 0)
                {
                    foreach (string e in output) { possibleError.Add(e); }
                    // Also writes errorReport directly, so the field is updated even before the
                    // caller assigns the returned list.
                    errorReport = possibleError;
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "See Error Output!");
                }
                else { possibleError = null; }
            }
            catch
            {
                // Matches the field's initial value, so the error output shows one blank line when
                // out.err cannot be read.
                possibleError = new List<string>() { "" };
            }
            return possibleError;
        }

        /// <summary>
        /// Reads out.log the same way checkCaratErrorFile reads out.err, returning null for an
        /// empty file and one empty string when reading fails, but without touching errorReport or
        /// adding a warning.
        /// </summary>
        public List<String> loadCaratLogFile(string folderLocation)
        {
            string[] output = { "" };
            List<String> possibleError = new List<string>();
            try
            { 
                output = System.IO.File.ReadAllLines(System.IO.Path.Combine(folderLocation, "out.log"));
				if (output.Length != 0)
                {
                    foreach (string e in output) { possibleError.Add(e); }
                }
				else { possibleError = null; }
			}
            catch
            {
                possibleError = new List<string>() { "" };
            }
            return possibleError;
        }

        //Brute Force (only needed for models where points were not established with carat)
        //Maybe it does not work always, because askes only at On GP position not in one gauss point position
        //Actually it works with single points

        public bool AssignResultsFromCollapsedPoints(ref Quarelin.StructuralElements.StructuralModel model)
        {
            //Control Points on one degenerate line are created multiple times (number depends on the polynomial order of the modeller)
            //Now, all values at the singularities are interpolated from there
            //Set Results of new Control Points from older one

            //Find all the elements, the Gauss points
            foreach (StructuralElement element in model.StructElements)
            {
                // Only 2D elements are examined; each of their faces is checked for a degenerate
                // side of its refined NURBS surface.
                if (element is Quarelin.StructuralElements.StructuralElement2D)
                {
                    foreach (StructuralElement2DFace face in (element as StructuralElement2D).FaceElementList)
                    {
                        // Takes the underlying surface of the first face of the refined Brep; the
                        // casts assume that geometry is a Brep built on a NurbsSurface.
                        NurbsSurface surface = ((face.RefinedGeometry as Brep).Faces[0].UnderlyingSurface() as NurbsSurface);

                        //Find the NURBS_PATCHES on degenerated regions
                        if(surface.IsSingular(0)) //degenerated in u-direction, v=0
                        {
                            // For each degenerate side, noCPsU control point IDs are gathered from
                            // the face's first key, and results of the first gathered point are
                            // copied onto the rest.
                            List<int> CPIDs_at_singularity = new List<int>();
                            int noCPsU = surface.Points.CountU;
                            int noCPsV = surface.Points.CountV;

                            // Side index 0: consecutive IDs starting at the first key. For
                            // example, a first key of 100 and CountU = 4 give 100, 101, 102, 103.
                            for (int i = 0; i < noCPsU; i++) { //if noCPsV = 1 we have a 1d Control point at the singularity
                                // face.CPs.Keys.ToList().First() is the first key in the
                                // dictionary's enumeration order, which this arithmetic treats as
                                // the lowest ID of the face.
                                CPIDs_at_singularity.Add(face.CPs.Keys.ToList().First() + i);
                            }

                            //Assign CP results from first one in list
                            for (int i = 1; i < CPIDs_at_singularity.Count; i++)
                            {
                                // Each later point gets the CP_Results value of the first point in
                                // the list; this branch indexes the dictionary without checking
                                // that the keys exist.
                                face.CPs[CPIDs_at_singularity[i]].CP_Results = face.CPs[CPIDs_at_singularity[0]].CP_Results;
                            }
                        }

                        else if (surface.IsSingular(1))//degenerated in u-direction, v=1
                        {

                            List<int> CPIDs_at_singularity = new List<int>();
                            int noCPsU = surface.Points.CountU;
                            int noCPsV = surface.Points.CountV;

                            for (int i = 0; i < noCPsU; i++)
                            {
                                // Side index 1: the last ID of each row of length noCPsU. For
                                // example, first key 100 and CountU = 4 give 103, 107, 111, 115.
                                CPIDs_at_singularity.Add(face.CPs.Keys.ToList().First() + (i + 1) * noCPsU - 1);
                            }

                            for (int i = 1; i < CPIDs_at_singularity.Count; i++)
                            {
                                // Only this branch checks that both IDs are present, so a missing
                                // key is skipped instead of throwing.
                                if(face.CPs.ContainsKey(CPIDs_at_singularity[0]) && face.CPs.ContainsKey(CPIDs_at_singularity[i])) { 
                                    face.CPs[CPIDs_at_singularity[i]].CP_Results = face.CPs[CPIDs_at_singularity[0]].CP_Results;
                                }
                            }
                        }
                        else if (surface.IsSingular(2))  //degenerated in v-direction, u=0
                        {
                            List<int> CPIDs_at_singularity = new List<int>();
                            int noCPsU = surface.Points.CountU;
                            int noCPsV = surface.Points.CountV;
                            for (int i = 0; i < noCPsU; i++)
                            {
                                // Side index 2: the final row. For example, first key 100, CountU
                                // = 4 and CountV = 3 give 100 + 2·4 + i, that is 108 to 111.
                                CPIDs_at_singularity.Add(face.CPs.Keys.ToList().First() +(noCPsV-1)*noCPsU + i);
                            }

                            for (int i = 1; i < CPIDs_at_singularity.Count; i++)
                            {
                                face.CPs[CPIDs_at_singularity[i]].CP_Results = face.CPs[CPIDs_at_singularity[0]].CP_Results;
                            }
                        }
                        else if (surface.IsSingular(3))  //degenerated in v-direction, u=1
                        {
                            List<int> CPIDs_at_singularity = new List<int>();
                            int noCPsU = surface.Points.CountU;
                            int noCPsV = surface.Points.CountV;

                            for (int i = 0; i < noCPsU; i++)
                            {
                                // Side index 3: the first ID of each row. For example, first key
                                // 100 and CountU = 4 give 100, 104, 108, 112.
                                CPIDs_at_singularity.Add(face.CPs.Keys.ToList().First() + i * noCPsU);
                            }

                            for (int i = 1; i < CPIDs_at_singularity.Count; i++)
                            {
                                face.CPs[CPIDs_at_singularity[i]].CP_Results = face.CPs[CPIDs_at_singularity[0]].CP_Results;
                            }
                        }
                    }
                }
            }
            // Returns true in every case; the result carries no information for the caller.
            return true;
        }

        /// <summary>
        /// Fills the model with results and refreshes StoreModel. While LoadDataBase is false it
        /// returns the cached model instead of reading files. Otherwise it clears old point data,
        /// parses the geometry file for Carat++ models, reads .post.res, spreads results over
        /// collapsed points, attaches Gauss points to elements, prunes points without results, and
        /// caches a copy. A false return means a required file, Gauss point or control point was
        /// missing.
        /// </summary>
        public bool LoadResults(ref Quarelin.StructuralElements.StructuralModel model)
        {

            // The false state is entered only at the end of a completed load, right after
            // StoreModel is assigned.
            if (!LoadDataBase) {
                // A solved cache replaces the caller's model through ref, with isUpdated cleared;
                // an unsolved cache is dropped.
                if (StoreModel.IsSolved) {
                    StoreModel.isUpdated = false;
                    model = StoreModel;
                }
                else {
                    StoreModel = null;
                }
                return true;
            }

            ////-----------------------------------------------------------------------------
            //Erase data saved previously in the elements (to avoid double memory storage)
            foreach (StructuralElement element in model.StructElements)
            {
                // 2D elements keep their points per face, all other elements on the element
                // itself; clearing both keeps points from a previous load from piling up or
                // colliding on Add.
                if (element is Quarelin.StructuralElements.StructuralElement2D)
                {
                    foreach (StructuralElement2DFace face in (element as StructuralElement2D).FaceElementList)
                    {
                        if (face.CPs != null)
                        {
                            face.CPs.Clear();
                        }
                        if (face.GPts != null) 
                        {
                            face.GPts.Clear();
                        }
                    }
                }
                else
                {
                    if (element.CPs != null)
                    {
                        element.CPs.Clear();
                    }

                    if (element.GPts != null)
                    {
                        element.GPts.Clear();
                    }
                }
            }
            ////-----------------------------------------------------------------------------

            //Get IDs 
            model.getIDsfromUserData();

            //--------------------
            //Check if the given analysis is a CP results or not -- necessary cause they are stored in a different way
            bool isCuttingPattern = false;
            bool isCuttingPatternVaReS = false;
            // The VaReS variant counts as a cutting pattern as well, so it also uses the CP IDs
            // from the geometry file; it differs in skipping the CP positions and in the patch ID
            // offset in AssignGPToElements.
            if(model.AnalysisType == "AnalysisCuttingPattern" || model.AnalysisType == "AnalysisCuttingPatternVaReS")
            {
                isCuttingPattern = true;
            }
            if (model.AnalysisType == "AnalysisCuttingPatternVaReS")
            {
                isCuttingPatternVaReS = true;
            }
            
            //--------------------
            //Get Location of Gauss points from result file
            Dictionary<int, Point3d> CpId2Position_List = new Dictionary<int, Point3d>();

            //Dictionary: key (int) -- ID, values corresponding to other variables
            Dictionary<int, Quarelin.Postprocessing.GP> GP_dict = new Dictionary<int, Quarelin.Postprocessing.GP>();
            Dictionary<int, List<int>> CpId2NurbsPatch_dict = new Dictionary<int, List<int>>();
            
            //Read georhino.txt
            if (model.mIsCarat)
            {
                // The Carat++ geometry file is mandatory; without it loading stops with an error.
                string pathResultMesh = System.IO.Path.Combine(model.Path, model.Name + ".georhino.txt");
                if(!System.IO.File.Exists(pathResultMesh)) {
                    this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, model.Name + ".georhino.txt not found!");
                    return false;
                }

                // Each parser reads its StreamReader to the end, so every pass over the same file
                // opens a fresh reader.
                using (StreamReader reader_points = new StreamReader(pathResultMesh))
                {
                    ReadGP(reader_points, out GP_dict);
                }


                if (isCuttingPattern)
                {
                    // Cutting patterns read CP IDs per patch from the geometry file instead of
                    // taking them from the model.
                    using (StreamReader reader_points = new StreamReader(pathResultMesh))
                    {
                        ReadCPIDs(reader_points, out CpId2NurbsPatch_dict);
                    }

                    if (model.AnalysisType == "AnalysisCuttingPattern")
                    {
                        // Positions are read only for the plain cutting pattern analysis and are
                        // later applied by setCPPositionFromGeoRhino.
                        using (StreamReader reader_points = new StreamReader(pathResultMesh))
                        {
                            ReadCPPositions(reader_points, out CpId2Position_List);
                        }
                    }
                }

            }
            else if(model.mIsKratos)
            {
                //Check if the result file exists
                if (!System.IO.File.Exists(System.IO.Path.Combine(model.Path, model.Name + ".integration_domain.json")))
                {
                    // For Kratos models only the existence of this file is checked; GP_dict stays
                    // empty here.
                    this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, model.Name + ".integration_domain.json not found!");
                    return false;
                }
            }

            //Check if there are GPs
            if (model.Output.stress == 1 && GP_dict.Count <= 0)
            {
                // Stress output requires Gauss points, so an empty dictionary stops the load, for
                // example for a Kratos model with stress output on.
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, model.Name + "Could not find GPs!");
                return false;
            }

            //--------------------
            //Get CP IDS from Model 
            int rule = 1; //Just for Carat++
            List<Quarelin.Postprocessing.CP> CP_ID_List;
            if (isCuttingPattern)
            {
                // The patch-to-CP mapping built from the geometry file defines the CP list for
                // cutting patterns.
                CP_ID_List = model.getCPListFromGeoRhino(ref CpId2NurbsPatch_dict);
            }
            else
            {
                // rule starts at 1 and is passed by reference to getCPList.
                CP_ID_List = model.getCPList(ref rule);
            }


            if(model.AnalysisType == "AnalysisCuttingPattern")
            {
                 model.setCPPositionFromGeoRhino(CpId2NurbsPatch_dict, CpId2Position_List);
            }

            // Results on nodes can only be stored on CPs, so an empty list stops the load.
            if (CP_ID_List.Count <= 0)
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, model.Name + "Could not get CPs!");
                return false;
            }

            //--------------------
            //Get Results and Store

            LastLoadCaseSolved = -1;

            string postResPath = System.IO.Path.Combine(model.Path, model.Name + ".post.res");
            try
            {
                // Passing the field by ref lets the reader raise it to the highest load case
                // number found.
                ReadResultDatabase(postResPath, GP_dict, CP_ID_List, ref  LastLoadCaseSolved);
            }
            catch (Exception ex)
            {
                // A failed read does not stop the load: messages containing "#" become warnings
                // and any other message an error, and whatever was stored before the failure is
                // still processed below.
                if (ex.Message != null)
                    if (ex.Message.Contains("#"))
                    {
                        this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, ex.Message);
                    }
                    else
                    {
                        this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
                    }

            }

            // Must run after the result read, since it copies results already stored on control
            // points.
            AssignResultsFromCollapsedPoints(ref model);


            //--------------------
            //Assign Results to Elements
            AssignGPToElements(GP_dict, model.StructElements, isCuttingPatternVaReS);

            model.LastLoadCaseWResults = LastLoadCaseSolved;

            // Gauss points without results are removed only after all results are assigned.
            model.RemoveGPwithoutResults();

            // Applies only when both displacement and stress outputs are on and the analysis is
            // not a cutting pattern.
            if (model.Output.disp == 1 && model.Output.stress == 1 && !isCuttingPattern) { model.RemoveGPwithOnlyStressOrDispResults(); }



            // A new StructuralModel is built from the loaded parts so that later cached solves
            // have a model carrying every result flag.
            StoreModel = new StructuralModel(model.Name, model.InputText, model.StructElements, model.Output, model.AnalysisType, model.mIsCarat);
            StoreModel.IsSolved = true;
            StoreModel.isUpdated = true;
            StoreModel.ResultsLoaded = true;
            StoreModel.LastLoadCaseWResults = LastLoadCaseSolved;
            StoreModel.Path = model.Path;
            // Clearing the flag makes the following solves reuse StoreModel until a run request
            // sets it again.
            LoadDataBase = false;
            return true;
        }

        /// <summary>
        /// Additional Components
        /// </summary>
        /// <param name="menu"></param>
        protected override void AppendAdditionalComponentMenuItems(System.Windows.Forms.ToolStripDropDown menu)
        {
            base.AppendAdditionalComponentMenuItems(menu);
            // The check mark shows the current value, and clicking calls the matching toggle
            // below.
            Menu_AppendItem(menu, "Show Shell Window of Solver", showWindow_Click, true, this.showWindow);
            Menu_AppendItem(menu, "No Freezing of Canvas While Solving", showFreezing, true, this.antiFreeze);
        }

        private void showWindow_Click(Object sender, EventArgs e)
        {
            // Flipping the value and expiring re-runs the solve so the new setting applies to the
            // next solver launch.
            showWindow = !showWindow;
            this.ExpireSolution(true);
        }

        private void showFreezing(Object sender, EventArgs e)
        {
            // Switching modes re-runs the solve, so the next pass takes the other branch of
            // SolveInstance.
            antiFreeze = !antiFreeze;
            this.ExpireSolution(true);
        }

        /// <summary>
        /// Save it!
        /// </summary>
        /// <param name="writer"></param>
        /// <returns></returns>
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            // Both menu options are stored with the document; the other fields are rebuilt on the
            // next solve.
            writer.SetBoolean("showWindow", this.showWindow);
            writer.SetBoolean("antiFreeze", this.antiFreeze);
            return base.Write(writer);
        }

        /// <summary>
        /// Read it !
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // Keys are read only when present, so documents saved without them keep the defaults:
            // window shown, anti-freeze off.
            if (reader.ItemExists("showWindow")) {this.showWindow = reader.GetBoolean("showWindow");}
            if (reader.ItemExists("antiFreeze")){ this.antiFreeze = reader.GetBoolean("antiFreeze");}           
            return base.Read(reader);

        }

        //____________________________________________________________
        //Data-Base Functions

        /// <summary>
        /// Parse Gauss Points from DataBase
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="GP_dict"></param>
        /// 
        public static void ReadGP(StreamReader reader, out Dictionary<int, Quarelin.Postprocessing.GP> GP_dict)
        {

            // The dictionary is always created, so a file without evaluation points yields an
            // empty dictionary and no error.
            GP_dict = new Dictionary<int, Quarelin.Postprocessing.GP>();

            // Any non-null start value lets the loop begin; it is replaced by the first ReadLine.
            string line = "test";

            // Scans the whole file; at end of stream ReadLine returns null and both loops stop.
            while (line != null)
            {
                line = reader.ReadLine();

                if (line != null)
                {

                    //Read Gauss-Point 
                    if (line.Contains("EVAL_POINT "))
                    {

                        // The line that contains "EVAL_POINT " is itself parsed as the first
                        // point, and every following line up to one containing "End" is parsed as
                        // well.
                        while (line != null)
                        {
                            // The line containing "End" ends the block and is not parsed; the
                            // outer loop keeps scanning, so several blocks add to the same
                            // dictionary.
                            if (line.Contains("End"))
                            {
                                break;
                            }


                            Quarelin.Postprocessing.GP gp = new Quarelin.Postprocessing.GP(line);

                            // Dictionary.Add throws on a repeated ID, so each Gauss point ID must
                            // occur once in the file.
                            GP_dict.Add(gp.ID, gp);

                            line = reader.ReadLine();
                        }

                    }
                }
            }

        }

        /// <summary>
        /// Maps each NURBS patch ID to the IDs of the NODE_ID lines that follow its header line,
        /// scanning the whole file.
        /// </summary>
        public static void ReadCPIDs(StreamReader reader, out Dictionary<int, List<int>> PatchId2CPId_dict)
        {
            PatchId2CPId_dict = new Dictionary<int, List<int>>();

            int ID_Patch = 0;

            string line = "test";

            int dim;
            while (line != null)
            {
                line = reader.ReadLine();

                if (line != null)
                {
                    // The first test needs a space after NURBS_PATCH; the inner test then tells
                    // headers from node lines.
                    if (line.Contains("NURBS_PATCH ") || line.Contains("NODE_ID"))

                    {

                        ////Geometry of single nurbs patch is stored
                        if (line.Contains("NURBS_PATCH"))
                        {
                            // Each header starts a new empty ID list; a repeated patch ID makes
                            // Add throw.
                            ID_Patch = NurbsPatch(line, out dim);
                            PatchId2CPId_dict.Add(ID_Patch, new List<int>());
                        }
/////
/////*********** Control Points (especially for cutting patterns)**********
                        else if (PatchId2CPId_dict.ContainsKey(ID_Patch))
                        {
                            // Consecutive NODE_ID lines go to the current patch. ID_Patch starts
                            // at 0, so node lines before any header are kept only when a patch
                            // with ID 0 exists.
                            while (line.Contains("NODE_ID"))
                            {
                                int ID_CP = ControlPointNode(line);
                                PatchId2CPId_dict[ID_Patch].Add(ID_CP);
                                line = reader.ReadLine();
                            }
                        }

                    }
                }
            }
        }
/// <summary>
/// /  Reads cp position from GeoRhino file
/// </summary>
/// <param name="reader"></param>
/// <param name="CpId2Coord_dict"></param>
        public static void ReadCPPositions(StreamReader reader, out Dictionary<int, Point3d> CpId2Coord_dict)
        {
            // Reads control point positions keyed by ID from NODE lines, stopping at the first
            // CTRL_PTS_PAR_DEF line; later entries for the same ID overwrite earlier ones.
            CpId2Coord_dict = new Dictionary<int, Point3d>();

            int ID_CP = 0;

            string line = "test";

            while (line != null)
            {
                line = reader.ReadLine();

                if (line != null)
                {
                    //Should work if only one, not fixed order of the patches
                    if (line.Contains("NODE") || line.Contains("CTRL_PTS_PAR_DEF"))
                    {
                        // Reaching this marker ends the read, so nodes after it are never parsed.
                        if (line.Contains("CTRL_PTS_PAR_DEF"))
                        {
                           // Last point fully read
                            return;
                        }
                        // "NODE" also matches NODE_ID lines, so every run of node lines is parsed.
                        while (line.Contains("NODE"))
                        {

                            // Any "nan" on a node line throws; in LoadResults this exception is
                            // not caught by the reader's own code.
                            if (line.Contains("nan")) { throw new Exception("There are nan-values in the nodal position values!"); }

                            // Splitting on single spaces and dropping empty entries collapses runs
                            // of spaces, so tokens are counted without the padding.
                            List<string> lineparts = line.Split(' ').ToList();
                            lineparts.RemoveAll(string.IsNullOrEmpty);
                            ID_CP = Convert.ToInt32(lineparts[1]);
                            // Token 1 is the ID and tokens 3, 5 and 7 the coordinates, with other
                            // tokens in between. For example, tokens [a, 12, b, 1.5, c, 0, d, 2]
                            // give ID 12 at (1.5, 0, 2); the invariant culture keeps '.' as the
                            // decimal mark.
                            Point3d pos = new Point3d(Convert.ToDouble(lineparts[3], CultureInfo.InvariantCulture), Convert.ToDouble(lineparts[5], CultureInfo.InvariantCulture), Convert.ToDouble(lineparts[7], CultureInfo.InvariantCulture));

                            CpId2Coord_dict[ID_CP] = pos;
                            line = reader.ReadLine();

                        }

                    }
                }
            }

        }


        /// <summary>
        /// Used to reconstruct the nurbs geometry from nurbs surface...
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="PatchId2Geometry"></param>
        public static void ReadNurbsPatch(StreamReader reader, out Dictionary<int, GeometryBase> PatchId2Geometry)
        {
            // Rebuilds NurbsCurve geometry keyed by patch ID, but only for NURBS_1D patches; other
            // patches are skipped.
            PatchId2Geometry = new Dictionary<int, GeometryBase>();

            int ID_Patch = 0;

            String line = "test";
            
            int ID_Patch2 = 0;
            int dim = 0;

            List<double> KnotVectorU = new List<double>();
            List<double> KnotVectorV = new List<double>();
            List<Point3d> control_pointsCoords = new List<Point3d>();
            List<double> control_pointsWeights = new List<double>();


            while (line != null)
            {
                // The working lists are reused for every patch, so they are emptied before each
                // line is read.
                control_pointsCoords.Clear();
                control_pointsWeights.Clear();
                KnotVectorU.Clear();
                KnotVectorV.Clear();

                line = reader.ReadLine();

                // The geometry layout after a NURBS_1D header is read by fixed position: two lines
                // forward for the point count, the next line, then the knot line.
                if (line != null && line.Contains("NURBS_PATCH ") && line.Contains("NURBS_PATCH"))
                {
                    //Geometry of single nurbs patch is stored
                    ID_Patch = NurbsPatch(line, out dim);
                    
                    //Only for NURBS_1D
                    if (dim == 1)
                    {
                            int TFIx = 0;
                            line = reader.ReadLine();
                            line = reader.ReadLine();

                            List<string> numPTS = line.Split(' ').ToList();
                            numPTS.RemoveAll(string.IsNullOrEmpty);
                            // Token 2 of the second line after the header is the number of control
                            // points in U.
                            int noPtsU = Convert.ToInt32(numPTS[2]);

                            line = reader.ReadLine();

                            List<string> numElemW = line.Split(' ').ToList();
                            numElemW.RemoveAll(string.IsNullOrEmpty);
                            // Token 2 of the next line is stored in ID_Patch2 and is passed below
                            // as the curve order.
                            ID_Patch2 = Convert.ToInt32(numElemW[2]);

                            line = reader.ReadLine();

                            // Only the knot values are used; the direction reported by KnotVector
                            // is ignored.
                            KnotVectorU = KnotVector(line, out TFIx);

                            line = reader.ReadLine();

                            // One line is skipped and the next must be the CTRL_PTS_NODES marker,
                            // or the patch adds no curve.
                            line = reader.ReadLine();

                            //control points
                            if (line.Contains("CTRL_PTS_NODES"))
                            {
                                // Every NODE_ID line that follows gives one point and weight in
                                // file order, which is the index order used by SetPoint.
                                line = reader.ReadLine();

                                while (line.Contains("NODE_ID"))
                                {
                                    Point3d cp;
                                    double weight;
                                    ControlPointNode(line, out cp, out weight);
                                    control_pointsCoords.Add(cp);
                                    control_pointsWeights.Add(weight);
                                    line = reader.ReadLine();
                                }
                                // A rational 3D curve is created with ID_Patch2 as order and
                                // noPtsU + 1 as point count.
                                NurbsCurve nurbsCurve = new NurbsCurve(3, true, ID_Patch2, noPtsU + 1);

                                // Rhino stores order + pointCount − 2 knots, without the outer
                                // two, so the first and last file knots are skipped. For example,
                                // a file vector 0,0,0,1,1,1 for order 3 gives Knots 0,0,1,1.
                                for (int i = 1; i < KnotVectorU.Count - 1; i++)
                                {
                                    if (i > nurbsCurve.Knots.Count)
                                    { nurbsCurve.Knots.InsertKnot(KnotVectorU[i]); }
                                    else
                                    {
                                        // File knot i goes to Rhino index i − 1; InsertKnot is
                                        // used only when the index is past the current knot count.
                                        nurbsCurve.Knots[i - 1] = KnotVectorU[i];
                                    }
                                }
                                // Points and weights are set by their position in the file,
                                // starting at index 0.
                                for (int i = 0; i < control_pointsCoords.Count; i++)
                                {
                                    nurbsCurve.Points.SetPoint(i, control_pointsCoords[i]);
                                    nurbsCurve.Points.SetWeight(i, control_pointsWeights[i]);
                                }
                                // Add throws when a patch ID repeats in the file.
                                PatchId2Geometry.Add(ID_Patch, nurbsCurve);
                            }

                        }
                }


            }
        }


        /// <summary>
        /// Token 1 of a patch header is the patch ID, and token 3 names the type.
        /// </summary>
        public static int NurbsPatch(string line, out int dim)
        {
            int ID_Partch = -1;
            List<string> lineparts = line.Split(' ').ToList();
            lineparts.RemoveAll(string.IsNullOrEmpty);
            ID_Partch = Convert.ToInt32(lineparts[1]);

            dim = 0;
            // NURBS_1D gives dim 1 and NURBS_2D gives dim 2; any other type gives 0, so callers
            // ignore the patch.
            if (lineparts[3] == "NURBS_1D")
            { dim = 1; }
            else if (lineparts[3] == "NURBS_2D")
            {
                dim = 2;
            }
            return ID_Partch;
        }

        //____________________________________________________________
        //Nurbs Geometry creation

        public static int ControlPointNode(string line)
        {

            // Only token 1 is read; the rest of the node line is ignored.
            List<string> lineparts = line.Split(' ').ToList();
            lineparts.RemoveAll(string.IsNullOrEmpty);
            int node_ID = Convert.ToInt32(lineparts[1]);

            return node_ID;
        }
        /// <summary>
        /// Returns the node ID and also parses position and weight, with two layouts chosen by
        /// token count and ID.
        /// </summary>
        public static int ControlPointNode(string line, out Point3d cp, out double weight)
        {


            int node_ID = -1;
            List<string> lineparts = line.Split(' ').ToList();
            lineparts.RemoveAll(string.IsNullOrEmpty);
            node_ID = Convert.ToInt32(lineparts[1]);
            
            //fix for carat file reading
            if(lineparts.Count > 9 && node_ID == 0) {

                // With more than nine tokens and ID 0, tokens 3, 5 and 7 are the coordinates and
                // token 9 the weight.
                cp = new Point3d(Convert.ToDouble(lineparts[3], CultureInfo.InvariantCulture), Convert.ToDouble(lineparts[5], CultureInfo.InvariantCulture), Convert.ToDouble(lineparts[7], CultureInfo.InvariantCulture));
                weight = Convert.ToDouble(lineparts[9], CultureInfo.InvariantCulture);
            } else
            {
                // In every other case the point is left at the origin and only the weight is
                // taken, from token 3.
                cp = new Point3d();
                weight = Convert.ToDouble(lineparts[3], CultureInfo.InvariantCulture);
            }

            return node_ID;
        }


        /// <summary>
        /// Parses a knot line: VKNOT gives direction 1, WKNOT gives 2, and anything else gives 0.
        /// </summary>
        public static List<double> KnotVector(string line, out int dir)
        {
            dir = 0;
            List<double> KnotVector = new List<double>();

            List<string> lineparts = line.Split(' ').ToList();
            lineparts.RemoveAll(string.IsNullOrEmpty);

            if (lineparts[0] == "VKNOT")
            { dir = 1; }
            else if (lineparts[0] == "WKNOT")
            {
                dir = 2;
            }
            // Token 1 is skipped; tokens from index 2 onward are split on commas. For example,
            // [WKNOT, x, "0,0.5", "1"] gives 0, 0.5, 1.
            for (int i = 2; i < lineparts.Count; i++)
            {
                List<string> knots = lineparts[i].Split(',').ToList();
                knots.RemoveAll(string.IsNullOrEmpty);

                for (int j = 0; j < knots.Count; j++)
                {
                    KnotVector.Add(Convert.ToDouble(knots[j], CultureInfo.InvariantCulture));
                }
            }
            return KnotVector;
        }

        /// <summary>
        /// Reads the results of the post.res file and assigns them to the GPs and CPs
        /// </summary>
        /// <param name="postResPath"></param>
        /// <param name="listGP_dict"></param>
        /// <param name="listCP"></param>
        /// <param name="lastLoadCaseSolved"></param>

        public static void ReadResultDatabase(String postResPath, Dictionary<int, Quarelin.Postprocessing.GP> listGP_dict, List<Quarelin.Postprocessing.CP> listCP, ref int lastLoadCaseSolved)
        {

            // The reader is closed only after a complete read; on an exception the method ends
            // before the close.
            StreamReader reader = new StreamReader(postResPath);

            // Headers are matched against this list in order and the first hit wins. Including the
            // quotes stops "\"Force 1\"" from matching a header for "Force 1 Cauchy", since the
            // closing quote must follow directly.
            List<String> resultTypeList = new List<String>() { "\"Displacement\"",
                "\"Gauss Point Displacement\"",
                "\"Base Vec of Cross Section\"",
                "\"Principal normal force 1\"",
                "\"Principal normal force 2\"",
                "\"Force 1\"",
                "\"Force 2\"",
                "\"Force 12\"",
                "\"Principal moment 1\"",
                "\"Principal moment 2\"",
                "\"Moment 1\"",
                "\"Moment 2\"",
                "\"Moment 12\"",
                "\"Principal shear force 1\"",
                "\"Principal shear force 2\"",
                "\"von Mises Top\"",
                "\"Force 1 Cauchy\"",
                "\"Force 2 Cauchy\"",
                "\"Force 12 Cauchy\"",
                "\"Principal normal force 1 Cauchy\"",
                "\"Principal normal force 2 Cauchy\"",
                "\"Force 1 Prestress\"",
                "\"Force 2 Prestress\"",
                "\"Force 12 Prestress\"",
                "\"Normal Force\"",
                "\"Bending Moment 1\"",
                "\"Bending Moment 2\"",
                "\"Shear Force 1\"",
                "\"Shear Force 2\"",
                "\"Torsional Moment\"",
                "\"All Stresses\"",
                "\"Eigenvector\"",
                "\"Buckling mode\"",
                "\"Support Force\"", 
                "\"Cutting pattern\"" 

            };

            try
            {
                string line = "";

                string resultTypeString = "";

                int loadCaseNumber = -1;


                int resultType = -1;
                int locationType = -1;

                bool plotSegments = false;


                while (line != null)
                {
                    line = reader.ReadLine();
                    // A result block starts at a line with "Result" and one of the load case,
                    // eigenvector, buckling mode or time step markers.
                    if (line != null && line.Contains("Result"))
                    {
                        if (line.Contains("Load Case") | line.Contains("Eigenvector nmb.") | line.Contains("Buckling mode nmb.") | line.Contains("TIME STEP"))
                        {
                            bool check = false;
                            //Test for Result Type
                            foreach (String s in resultTypeList)
                            {
                                // The matched name, quotes included, becomes the key under which
                                // the values are stored on each point.
                                if (line.Contains(s))
                                {
                                    resultTypeString = s;
                                    check = true;
                                    break;
                                }
                            }

                            //Only continue if result is there
                            if (check)
                            {
                                // The type and location persist from the previous header when a
                                // line names neither, since these variables are not reset per
                                // block.
                                if (line.Contains("Scalar"))
                                {
                                    resultType = 0; //scalar
                                }
                                else if (line.Contains("Vector"))
                                {
                                    resultType = 1; //vector
                                }

                                // Gauss point values are looked up in listGP_dict; node values are
                                // matched against listCP.
                                if (line.Contains("OnGaussPoints"))
                                {
                                    locationType = 0;
                                }
                                else if (line.Contains("OnNodes"))
                                {
                                    locationType = 1;
                                }

                                //Dont save plot segments at the moment
                                if (!line.Contains("Nurbs0D1"))
                                {
                                    // Support blocks mark every point they touch as a support; End
                                    // Values resets the flag.
                                    if (line.Contains("Support"))
                                    {
                                        plotSegments = true;
                                    }


                                    string loadCaseString = "";
                                    if (line.Contains("Load Case"))
                                    {
                                        // Skips the marker, its closing quote and a space. For
                                        // example, `"Load Case" 2 Vector OnNodes` leaves `2 Vector
                                        // OnNodes`.
                                        loadCaseString = line.Substring(line.IndexOf("Load Case") + ("Load Case\" ").Length);
                                    }
                                    else if (line.Contains("Eigenvector nmb."))
                                    {
                                        loadCaseString = line.Substring(line.IndexOf("Eigenvector nmb.") + ("Eigenvector nmb.\" ").Length);
                                    }
                                    else if (line.Contains("Buckling mode nmb."))
                                    {
                                        loadCaseString = line.Substring(line.IndexOf("Buckling mode nmb.") + ("Buckling mode nmb.\" ").Length);
                                    }
                                    else if (line.Contains("TIME STEP"))
                                    {
                                        loadCaseString = line.Substring(line.IndexOf("TIME STEP") + ("TIME STEP\" ").Length);
                                    }


                                    // The number must be followed by a space; otherwise IndexOf
                                    // returns −1, Substring throws, and the read ends through the
                                    // outer catch.
                                    int index = loadCaseString.IndexOf(" ");
                                    string cutoff = loadCaseString.Substring(0, index);
                                    bool issueNan = false;

                                    // Keeps the highest number seen. For example, headers for
                                    // cases 1, 3 and 2 leave 3.
                                    if (Convert.ToInt32(cutoff) > lastLoadCaseSolved) { lastLoadCaseSolved = Convert.ToInt32(cutoff); }
                                    if (!(Int32.TryParse(cutoff, out loadCaseNumber))) { throw new Exception("Parsing Problems..."); } ;


                                    // Data lines start after the header; a single "Values" line is
                                    // skipped.
                                    line = reader.ReadLine();


                                    while (line != null)
                                    {
                                        // "End Values" or a Nurbs0D1 line ends the block and
                                        // clears the support flag.
                                        if (line.Contains("End Values") || line.Contains("Nurbs0D1"))
                                        {
                                            plotSegments = false;
                                            break; //only necessary for the segements
                                        }
                                        if (line == "Values")
                                        {
                                            line = reader.ReadLine();
                                            continue;
                                        }
                                        // An empty line also ends the block.
                                        if (line == "")
                                        {
                                            break; // For Cuttingpattern
                                        }
                                        bool hasNan = false;
                                        if (line.Contains("nan"))
                                        {
                                            hasNan = true;
                                        }
                                        // After the split, token 0 is the point ID and the rest
                                        // are the components.
                                        List<string> lineparts = line.Split(' ').ToList();
                                        lineparts.RemoveAll(string.IsNullOrEmpty);
                                        int pointID = Convert.ToInt32(lineparts[0]);

                                        double[] result;

                                        if (resultType == 0) //Scalar Values
                                        {
                                            // A scalar line must be exactly an ID and one value,
                                            // otherwise the read stops with a format error.
                                            if (lineparts.Count != 2) //Scalar should have 2 rows normally
                                            {
                                                throw new Exception("Result String has a wrong line format");
                                            }
                                            // A value containing "#" is replaced by 1000000 before
                                            // parsing.
                                            if (lineparts[1].Contains("#")) { lineparts[1] = "1000000"; }; //Carat
                                            result = new double[] { Convert.ToDouble(lineparts[1], CultureInfo.InvariantCulture) };

                                        }
                                        else //Vectors
                                        {
                                            // Vector lines carry three or four components after
                                            // the ID, so four or five tokens.
                                            if (!(lineparts.Count == 4 || lineparts.Count == 5)) //Vectors should have at least 3 rows
                                            {
                                                throw new Exception("Result String has a wrong line format");
                                            }


                                            // On a nan line each of the first three components is
                                            // parsed on its own, and one that fails to parse stays
                                            // 0.0; the fourth component has no such guard.
                                            if (hasNan)
                                            {
                                                issueNan = true;

                                                double m1 = 0.0;
                                                double m2 = 0.0;
                                                double m12 = 0.0;
                                                try
                                                {
                                                    m1 = Convert.ToDouble(lineparts[1], CultureInfo.InvariantCulture);
                                                }
                                                catch (Exception e)
                                                {
                                                }
                                                try
                                                {
                                                    m2 = Convert.ToDouble(lineparts[2], CultureInfo.InvariantCulture);
                                                }
                                                catch (Exception e)
                                                {
                                                }
                                                try
                                                {
                                                    m12 = Convert.ToDouble(lineparts[3], CultureInfo.InvariantCulture);
                                                }
                                                catch (Exception e)
                                                {
                                                }

                                                double m3 = 0.0;
                                                if (lineparts.Count == 5)
                                                {
                                                    m3 = Convert.ToDouble(lineparts[4], CultureInfo.InvariantCulture);
                                                }


                                                if (lineparts.Count == 5)
                                                {
                                                    result = new double[] { m1, m2, m12, m3 };
                                                }
                                                else { result = new double[] { m1, m2, m12 }; }

                                            }
                                            else
                                            {
                                                // Only the third component gets the "#" replacement.
                                                if (lineparts[3].Contains("#")) { lineparts[3] = "1000000"; }; //Carat
                                                if (lineparts.Count == 5)
                                                {
                                                    result = new double[] { Convert.ToDouble(lineparts[1], CultureInfo.InvariantCulture), Convert.ToDouble(lineparts[2], CultureInfo.InvariantCulture), Convert.ToDouble(lineparts[3], CultureInfo.InvariantCulture), Convert.ToDouble(lineparts[4], CultureInfo.InvariantCulture) };

                                                }
                                                else
                                                {
                                                    result = new double[] { Convert.ToDouble(lineparts[1], CultureInfo.InvariantCulture), Convert.ToDouble(lineparts[2], CultureInfo.InvariantCulture), Convert.ToDouble(lineparts[3], CultureInfo.InvariantCulture) };

                                                }

                                            }
                                        }

                                        //Check if it is gauss-point or location
                                        if (locationType == 0)
                                        {

                                            Quarelin.Postprocessing.GP pnt;

                                            // Every Gauss point ID in the results must come from
                                            // the geometry file; an unknown ID aborts the read.
                                            if (!listGP_dict.TryGetValue(pointID, out pnt)) { throw new Exception(" Failed to get GP!"); };
                                                
                                            pnt.AddResult(loadCaseNumber, resultTypeString, result);
                                            

                                            if (plotSegments) { pnt.isSupport = true; }


                                        }
                                        else if (locationType == 1)
                                        {
                                            // Every CP with a matching ID gets the result, so
                                            // repeated IDs in listCP all receive it and are marked
                                            // active.
                                            foreach (Quarelin.Postprocessing.CP cp in listCP)
                                            {

                                                if (cp.ID == pointID)
                                                {
                                                    cp.AddResult(loadCaseNumber, resultTypeString, result);
                                                    cp.isActive = true;
                                                    if (plotSegments) { cp.isSupport = true; }
                                                }
                                            }
                                        }
                                                    line = reader.ReadLine();
                                        }

                                    // The warning leaves through the catch below, so reading stops
                                    // after the first block that held nan values.
                                    if (issueNan)
                                    {
                                        throw new System.ComponentModel.WarningException("Nan-values in LC " + loadCaseNumber + "! nan-values are set to zero.");
                                    }
                                   }
                            }
                        }
                    }
                }

            }
            catch(Exception error)
            {
                
                // Every exception, including the nan warning, is rethrown as a plain Exception
                // with the same message; a null message gets a generic text.
                if (error.Message != null)
                { throw new System.Exception(error.Message);
                }
                else
                {
                    throw new System.Exception("Error Occured when reading the DataBase");
                }
            }
            // The reader is rewound before closing on the normal path.
            reader.DiscardBufferedData();
            reader.BaseStream.Seek(0, SeekOrigin.Begin);
            reader.Close();
        }

        /// <summary>
        /// Assign GPs to each element (face or curve) in the structural model
        /// GPs are sorted to do that, but ordered should stay!!!
        /// </summary>
        /// <param name="GP_dict"></param>
        /// <param name="Elements"></param>
        /// <param name="isCuttingPattern"></param>
        public static void AssignGPToElements(Dictionary<int, Quarelin.Postprocessing.GP> GP_dict, List<StructuralElement> Elements, bool isCuttingPattern)
        {

            // The dictionary values are flattened so that LINQ can group them by patch.
            List<Quarelin.Postprocessing.GP> GP_list = new List<Quarelin.Postprocessing.GP>();


            foreach (int key in GP_dict.Keys)
            {
                Quarelin.Postprocessing.GP gp;
                GP_dict.TryGetValue(key, out gp);
                GP_list.Add(gp);
            }


            // One group per ID_Patch value; each group is then matched against every element.
            var gp_grouped = from s in GP_list
                             group s by s.ID_Patch;

            foreach (var group in gp_grouped)
            {

                // The ascending UV[0] order is applied only to curve elements, and face elements
                // get the group in its given order.
                var gp_group_ordered = from s in @group orderby s.UV[0] ascending select s;

                foreach (StructuralElement e in Elements)
                {
                    // This flag is reset on every element for every group.
                    e.mDuplicateGPsRemoved = false;
                    if (e is Quarelin.StructuralElements.StructuralElement2D)
                    {

                        foreach (StructuralElement2DFace f in (e as StructuralElement2D).FaceElementList)
                        {
                            BrepFace geo = f.Geometry as BrepFace;
                            
                            //UserDataSurface handles all
                            int patch_iD = (geo.UnderlyingSurface().UserData.Find(typeof(UserDataSurface)) as UserDataSurface).myElementDataSurface.ID;

                            // For the VaReS flag the face ID is raised by 1000 to match the Gauss
                            // point groups. For example, face ID 4 is compared with group key
                            // 1004.
                            if (isCuttingPattern){
                                patch_iD += 1000;
                            }

                            if (patch_iD == group.Key)
                            {
                                if (f.GPts == null) { f.GPts = new Dictionary<int, Quarelin.Postprocessing.GP>(); }
                                foreach (Quarelin.Postprocessing.GP gp in group)
                                {
                                    // GPts was cleared in LoadResults, so Add throws only when two
                                    // groups feed the same face with a repeated ID.
                                    f.GPts.Add(gp.ID, gp);
                                }
                            }
                        }
                    }
                    else {

                        Curve geo = e.Geometry as Curve;
                        // Curve elements take their patch ID from the attached UserDataCurve,
                        // without the cutting pattern offset.
                        int patch_iD = (geo.UserData.Find(typeof(UserDataCurve)) as UserDataCurve).myElementDataCurve.ID;

                        if (patch_iD == group.Key)
                        {
                            if (e.GPts == null) { e.GPts = new Dictionary<int, Quarelin.Postprocessing.GP>(); }
                            // Gauss points are added in ascending first parameter, so the curve's
                            // dictionary lists them along the curve.
                            foreach (Quarelin.Postprocessing.GP gp in gp_group_ordered)
                            {
                                e.GPts.Add((int)gp.ID, gp);
                            }
                        }
                    }
                }
            }
        }

    }
 
}
