/*
 * Turns the Rhino model's breps, curves and points, with analysis data attached as user data, into
 * solver input files and starts the runs. For Kratos, startAnalysisKratos gets the geometry from
 * getGeometryJSON, which sends each brep through getNurbsGeometriesJSON for faces and then
 * getNurbsGeometriesEdgesJSON for edges, adds free curves and embeds coupling points, then writes
 * materials, physics and project-parameter JSON beside it. For Carat, startAnalysisJSON does the
 * same walk with option 0 through getCaratGeometryJSON, folds the result into one project file and
 * launches carat.exe. Integer counters passed by ref number ids and control points, so the
 * visiting order sets every id.
 */
using Rhino;
using Rhino.Geometry;
using Rhino.Geometry.Collections;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rhino.DocObjects;
using System.Diagnostics;
using TeDaSharp.Materials;
using TeDaSharp.ElementProperties;
using TeDaSharp.Elements;
using TeDaSharp.UserData;
using Point3d = Rhino.Geometry.Point3d;
using System.Web.Script.Serialization;
using System.IO;

namespace TeDaSharp.Analyses
{
    /// <summary>
    /// Class for all analysis as JSON output
    /// </summary>
    public class InputJSON : Input
    {
        /// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="analysis"></param>
        public InputJSON(Analysis analysis) : base(analysis)
        {
            this.analysis = analysis;
        }

        /// <summary>
        /// writes the kratos json input files and copies the kratos python templates into the analysis folder
        /// </summary>
        /// <returns></returns>
        public virtual bool startAnalysisKratos()
        {

            // The plug-in's own file path is looked up by its id; every output folder and the
            // KRATOS_TEMPLATES folder are resolved relative to the folder that holds it.
            string pluginPath = Rhino.PlugIns.PlugIn.PathFromId(new Guid("ce983e9d-72de-4a79-8832-7c374e6e26de"));

            // Backslashes become slashes so one LastIndexOf finds the folder end, and the
            // substring keeps the trailing slash: dir\sub\plug.rhp becomes dir/sub/plug.rhp and
            // resultString is dir/sub/. With no separator at all, pos is -1, resultString is empty
            // and the files land relative to the working directory.
            string pluginPathFormat = pluginPath.Replace("\\", "/");
            int pos = pluginPathFormat.LastIndexOf("/");
            string resultString = pluginPathFormat.Substring(0, pos + 1);

            // Each analysis gets its own subfolder named after it, so running the same analysis
            // again writes into the same folder and replaces its files.
            string jsonPath = resultString + analysis.Name;

            // CreateDirectory does nothing when the folder already exists, so repeated runs do not
            // fail at this step.
            Directory.CreateDirectory(jsonPath);

            Rhino.RhinoApp.WriteLine(pluginPath);

            try
            {
                // The geometry is built once and reused: its Geometry text goes to two files, and
                // its Elements and Conditions lists feed getPhysics, so the ids in physics.json
                // are the same ones written into the geometry.
                Dictionary<string, object> geometry = getGeometryJSON();

                File.WriteAllLines(jsonPath + "/geometry.json", new List<string>() { (string)geometry["Geometry"] });
                // The same geometry text is written a second time under a name with the analysis
                // name and the _kratos_0 stem, which the output file names set in
                // getProjectParameter also use.
                File.WriteAllLines(jsonPath + "/" + analysis.Name + "_kratos_0.georhino.json", new List<string>() { (string)geometry["Geometry"] });

                File.WriteAllLines(jsonPath + "/materials.json", new List<string>() { getMaterials() });

                File.WriteAllLines(jsonPath + "/physics.json", new List<string>() { getPhysics(geometry) });

                File.WriteAllLines(jsonPath + "/ProjectParameters.json", new List<string>() { getProjectParameter() });
            }
            catch
            {
                // Any exception while building or writing lands here; files already written stay
                // on disk, later ones are skipped, and the method still goes on to copy the
                // templates and return true.
                Rhino.RhinoApp.WriteLine("Json output not possible.");
            }

            try
            {
                // The template folder sits beside the plug-in file, not inside the analysis
                // folder, so all analyses share the same scripts.
                string kratosTemplatesPath = resultString + "KRATOS_TEMPLATES";

                // Only .py files at the top level of the templates folder are copied. GetFiles
                // returns full paths that start with the searched folder, so cutting its length
                // plus one separator leaves the bare file name, which is then combined with both
                // folders.
                foreach (string f in Directory.GetFiles(kratosTemplatesPath, "*.py"))
                {
                    string fileName = f.Substring(kratosTemplatesPath.Length + 1);
                    // Copy is called with overwrite set, so scripts already in the analysis folder
                    // are replaced by the template versions on every run.
                    File.Copy(Path.Combine(kratosTemplatesPath, fileName), Path.Combine(jsonPath, fileName), true);
                }
            }
            catch
            {
                // A missing templates folder or a failed copy is only logged; the JSON files
                // written above remain in place.
                Rhino.RhinoApp.WriteLine("No KRATOS files");
            }

            // The result is true whatever happened in either step; failures are visible only as
            // messages on the Rhino command line.
            return true;
        }

        /// <summary>
        /// calls the function getNurbsGeometriesJSON to give the rhino elements a json format
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, object> getGeometryJSON()
        {
            // List of all elements
            List<RhinoObject> elements = getElementsWithUserData();

            // breps_arrayList becomes the breps array of the geometry file, while the other two
            // lists gather the design elements and the conditions that getPhysics later writes
            // into physics.json.
            List<Dictionary<string, object>> breps_arrayList = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> designElements_arrayList = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> constraints_arrayList = new List<Dictionary<string, object>>();

            // One shared counter numbers breps, faces, edges, curves and points, so ids are unique
            // across the model. In the calls below index fills the callee's id parameter, bc_ct
            // fills counterCPs and so numbers control points across every brep and curve, and id
            // fills the callee's bc_ct; id is later passed as counterCPs to the curve and point
            // handlers.
            int index = 0;
            int bc_ct = 0;
            int id = 0;

            foreach (var item in elements)
            {
                // The brep id is taken before its faces are numbered, so every face and edge gets
                // a larger id than its brep. If the vertex data uses no extra ids, a first brep
                // with two faces and three edges gets id 1, faces 2 and 3, and edges 4, 5 and 6.
                index++;
                int index_brep = index;

                // Faces must be handled before edges of the same brep: getNurbsGeometriesJSON
                // stores each face id in its surface's LastIndex entry, and
                // getNurbsGeometriesEdgesJSON reads that entry to fill face_id in the edge
                // topology.
                Dictionary<string, object> faces_elementList = getNurbsGeometriesJSON(item.Geometry as Brep, ref index, ref bc_ct, ref id, 1);

                designElements_arrayList.AddRange((List<Dictionary<string, object>>)faces_elementList["Elements"]);
                constraints_arrayList.AddRange((List<Dictionary<string, object>>)faces_elementList["Constraints"]);
                // Surface loads join the constraints list, so in physics.json they come after all
                // design elements, together with supports and other conditions.
                constraints_arrayList.AddRange((List<Dictionary<string, object>>)faces_elementList["Loads"]);

                // getNurbsGeometriesEdges
                Dictionary<string, object> faces_loadSupportList = getNurbsGeometriesEdgesJSON(item.Geometry as Brep, ref index, ref bc_ct, ref id, 1);

                // Edge loads and supports are only present for trims whose 2D curve carries edge
                // user data; edges without it add nothing here.
                constraints_arrayList.AddRange((List<Dictionary<string, object>>)faces_loadSupportList["Loads"]);
                constraints_arrayList.AddRange((List<Dictionary<string, object>>)faces_loadSupportList["Supports"]);

                // Each brep entry pairs the faces and vertices from the face pass with the edges
                // from the edge pass, under the id captured before either pass ran.
                breps_arrayList.Add(new Dictionary<string, object>()
                    {
                       { "brep_id", index_brep},
                       { "faces", faces_elementList["Faces"]},
                       { "edges", faces_loadSupportList["Edges"]},
                       { "vertices", faces_elementList["Vertices"]}
                    });

            }

            // List of all curves
            List<RhinoObject> curves = getCurves();

            // When the model has curves but no breps, a placeholder brep with empty faces and
            // edges is created, so the free curves below have a first brep to be attached to. The
            // single & evaluates both counts, which changes nothing here since neither side has
            // side effects.
            if (breps_arrayList.Count == 0 & curves.Count != 0)
            {
                index++;
                breps_arrayList.Add(new Dictionary<string, object>()
                    {
                       { "brep_id", index},
                       { "faces", new List<Dictionary<string, object>>()},
                       { "edges", new List<Dictionary<string, object>>()}
                    });
            }

            List<Dictionary<string, object>> temp_curves_arrayList = new List<Dictionary<string, object>>();

            // Each curve takes the next id before its edge is built; getNurbsGeometriesCurvesJSON
            // writes that id into the curve's user data, and the point-embedding step below
            // compares embedded ids against it.
            foreach (var rhinoObject in curves)
            {
                index++;

                Curve curve = rhinoObject.Geometry as Curve;
                Dictionary<string, object> curve_elementList = getNurbsGeometriesCurvesJSON(curve, ref index, ref bc_ct, ref id, 1);

                // Curve loads and supports join the same conditions list as brep conditions, in
                // the order the curves are visited.
                constraints_arrayList.AddRange((List<Dictionary<string, object>>)curve_elementList["Loads"]);
                constraints_arrayList.AddRange((List<Dictionary<string, object>>)curve_elementList["Supports"]);

                List<Dictionary<string, object>> edges = (List<Dictionary<string, object>>)curve_elementList["Edges"];

                temp_curves_arrayList.AddRange((List<Dictionary<string, object>>)edges);
            }

            List<Dictionary<string, object>> final_curves_arrayList = new List<Dictionary<string, object>>();

            // Every free-curve edge is appended to the edge list of the first brep only, so that
            // brep, real or placeholder, carries all curves in the geometry file. If it already
            // has edges, its own list object is extended in place.
            if (((List<Dictionary<string, object>>)breps_arrayList[0]["edges"]).Count != 0)
            {
                final_curves_arrayList = (List<Dictionary<string, object>>)breps_arrayList[0]["edges"];
            }
            final_curves_arrayList.AddRange((List<Dictionary<string, object>>)temp_curves_arrayList);
            breps_arrayList[0]["edges"] = final_curves_arrayList;

            // get global part
            List<GeometryBase> allBreps = new List<GeometryBase>();
            List<GeometryBase> allCurves = new List<GeometryBase>();
            foreach (var item in elements) allBreps.Add(item.Geometry);
            foreach (var item in curves) allCurves.Add(item.Geometry);
            List<GeometryBase> cs = new List<GeometryBase>();
            List<GeometryBase> designElements = new List<GeometryBase>();
            List<GeometryBase> loadAndSupportsElements = new List<GeometryBase>();

            // split up
            designElements.AddRange(allBreps);
            loadAndSupportsElements.AddRange(allCurves);
            foreach (GeometryBase g in cs)
            {
                if (g is Curve) loadAndSupportsElements.Add(g);
                if (g is Brep) designElements.Add(g);
            }


            // get filtered global part

            List<GeometryBase> allFilteredGeometries = getDesignBrepElements(designElements, loadAndSupportsElements);


            List<GeometryBase> allFilteredGeometriesCopy = new List<GeometryBase>();
            allFilteredGeometriesCopy.AddRange(allFilteredGeometries);

            foreach (var g in allFilteredGeometriesCopy)
            {

                // Coupling
                if (g is Curve) handleNurbsCurveJSON(g as Curve, ref index, ref id);
                // support
                if (g is Point)
                {

                    // Each point takes the next index as its id. An empty result means the point
                    // has neither coupling nor connecting data and is skipped; otherwise the
                    // result holds an Embedded list whose entries 0 and 1 each carry a brep_id,
                    // plus a Geometry dictionary for the vertex.
                    Dictionary<string, object> hallo = handleSinglePointJSON(g as Point, ref index, ref id, 1);

                    if (hallo.Count != 0)
                    {
                        List<Dictionary<string, object>> embeddedVertex = (List<Dictionary<string, object>>)hallo["Embedded"];

                        // found1 and found2 record whether the ids in Embedded entries 0 and 1
                        // matched a face or an edge. They are reset only after a vertex is
                        // recorded, so the two matches may come from different breps, and the
                        // vertex is then stored on the brep where the second match completes.
                        bool found1 = false;
                        bool found2 = false;

                        /// Find brep ID in connectedGeo

                        foreach (var bl in breps_arrayList)
                        {
                            // Embedded ids are compared as strings against face ids; a face match
                            // only sets the flag and hands out no trim index.
                            foreach (var brepVertices in (List<Dictionary<string, object>>)bl["faces"])
                            {
                                for (int i = 0; i < embeddedVertex.Count; i++)
                                {
                                    string bID = brepVertices["brep_id"].ToString();

                                    if (embeddedVertex[i]["brep_id"].ToString() == bID)
                                    {
                                        if (i == 0) found1 = true;
                                        if (i == 1) found2 = true;
                                    }
                                }
                            }

                            // For the first brep this list also holds every free-curve edge
                            // appended above, so points embedded on curves are matched here.
                            List<Dictionary<string, object>> visualElements = (List<Dictionary<string, object>>)bl["edges"];

                            int vertexFound1 = -1;
                            int vertexFound2 = -1;

                            for (int i = 0; i < embeddedVertex.Count; i++)
                            {
                                foreach (var brepEdges in visualElements)
                                {
                                    string eID = brepEdges["brep_id"].ToString();
                                    string dID = embeddedVertex[i]["brep_id"].ToString();

                                    if (dID == eID)
                                    {
                                        if (i == 0) found1 = true;
                                        if (i == 1) found2 = true;

                                        // When the matched edge belongs to a free curve, that
                                        // curve's last_trim_index is advanced and given to the
                                        // embedded entry, so each point embedded on a curve gets
                                        // the next trim index. If the curve's vertex data left it
                                        // at 2, the point gets 3. When no curve has that ID, the
                                        // entry gets no trim index and its vertexFound value stays
                                        // -1.
                                        foreach (var cur in curves)
                                        {

                                            TeDaSharp.UserData.UserDataCurve item_curve = (cur.Geometry as Curve).UserData.Find(typeof(UserDataCurve)) as UserDataCurve;
                                            if (item_curve != null)
                                            {
                                                int curveID = item_curve.myElementDataCurve.ID;
                                                if (curveID.ToString() == dID)
                                                {
                                                    item_curve.last_trim_index++;
                                                    embeddedVertex[i]["trim_index"] = item_curve.last_trim_index;
                                                    if (i == 0) vertexFound1 = item_curve.last_trim_index;
                                                    if (i == 1) vertexFound2 = item_curve.last_trim_index;
                                                    break;
                                                }
                                            }
                                        }


                                        // Brep edges lack the embedded_points key until a point is
                                        // embedded on them, while curve edges already carry it
                                        // from getNurbsGeometriesCurvesJSON.
                                        if (!brepEdges.ContainsKey("embedded_points")) brepEdges.Add("embedded_points", new List<Dictionary<string, object>>());

                                        ((List<Dictionary<string, object>>)brepEdges["embedded_points"]).Add(embeddedVertex[i]);
                                    }
                                }
                            }

                            // Only when both entries were matched is the point written as a vertex
                            // of this brep. Trim indices found on curves are copied into the
                            // Embedded entries and the vertex topology, and brep_id is removed
                            // from those entries. The Embedded dictionaries are the same objects
                            // already added to the edges' embedded_points, so the edge entries
                            // change as well.
                            if (found1 && found2)
                            {
                                // The placeholder brep made for curve-only models has no vertices
                                // key, so the key is created on demand here.
                                if (!bl.ContainsKey("vertices")) bl.Add("vertices", new List<Dictionary<string, object>>());

                                if (vertexFound1 != -1)
                                {
                                    ((List<Dictionary<string, object>>)(hallo["Embedded"]))[0]["trim_index"] = vertexFound1;
                                    ((List<Dictionary<string, object>>)(hallo["Embedded"]))[0].Remove("brep_id");
                                    ((List<Dictionary<string, object>>)((Dictionary<string, object>)(hallo["Geometry"]))["topology"])[0]["trim_index"] = vertexFound1;
                                }

                                if (vertexFound2 != -1)
                                {
                                    ((List<Dictionary<string, object>>)(hallo["Embedded"]))[1]["trim_index"] = vertexFound2;
                                    ((List<Dictionary<string, object>>)(hallo["Embedded"]))[1].Remove("brep_id");
                                    ((List<Dictionary<string, object>>)((Dictionary<string, object>)(hallo["Geometry"]))["topology"])[1]["trim_index"] = vertexFound2;
                                }

                                List<Dictionary<string, object>> visualVertices = (List<Dictionary<string, object>>)bl["vertices"];

                                visualVertices.Add((Dictionary<string, object>)hallo["Geometry"]);

                                bl["vertices"] = visualVertices;
                                // Resetting the flags lets the next brep start fresh only after a
                                // vertex was recorded; otherwise partial matches carry over to the
                                // next brep.
                                found1 = false;
                                found2 = false;

                            }
                        }
                    }
                }
            }

            // The tolerance is read from the active document at export time, so the geometry file
            // reflects the document's current absolute tolerance.
            Dictionary<string, object> tolerances = new Dictionary<string, object>()
            {
                { "model_tolerance", RhinoDoc.ActiveDoc.ModelAbsoluteTolerance}
            };

            Dictionary<string, object> device_settings = new Dictionary<string, object>()
            {
                { "tolerances", tolerances},
                { "version_number", 1.0},
                { "breps", breps_arrayList}
            };

            var serializer = new JavaScriptSerializer();
            // The length limit is raised close to the Int32 maximum so that large models serialize
            // rather than throw for exceeding the serializer's limit.
            serializer.MaxJsonLength = Int32.MaxValue - 4;
            string geometryJSON = serializer.Serialize(device_settings);

            // Geometry holds the finished JSON text, while Elements and Conditions stay as object
            // lists for getPhysics to serialize; startAnalysisKratos relies on these three keys.
            return new Dictionary<string, object>() { { "Geometry", geometryJSON }, { "Elements", designElements_arrayList }, { "Conditions", constraints_arrayList } };
        }

        /// <summary>
        /// generates a materials.json string including all materials
        /// </summary>
        /// <returns></returns>
        public string getMaterials()
        {
            List<Dictionary<string, object>> constitutive_laws_arrayList = new List<Dictionary<string, object>>();

            foreach (var material in TeDaSharpPlugIn.Instance.Materials)
            {

                // Every material whose Type is not NEO-HOOKEAN is cast to a linear elastic
                // isotropic material; NEO-HOOKEAN materials are left out of materials.json
                // entirely.
                if (material.Type != "NEO-HOOKEAN")
                {

                    MaterialLinElastIsotrop material_linear = material as MaterialLinElastIsotrop;
                    Dictionary<string, object> constitutive_law = new Dictionary<string, object>()
                    {
                        { "name", "LinearElasticPlaneStress2DLaw"}
                    };

                    // Only Young's modulus, Poisson ratio and density come from the material;
                    // yield stress, thickness and penalty factor are the same constants for every
                    // material.
                    Dictionary<string, object> Variables = new Dictionary<string, object>()
                    {
                        { "YOUNG_MODULUS", material_linear.YoungsModulus},
                        { "POISSON_RATIO", material_linear.Nue},
                        { "YIELD_STRESS", 150000},
                        { "DENSITY", material_linear.Density},
                        { "THICKNESS", 1},
                        { "PENALTY_FACTOR", 10000000.1},
                    };
                    Dictionary<string, object> Tables = new Dictionary<string, object>()
                    {
                    };

                    // The material is named by its Type string and identified by its ID, so two
                    // materials of the same type differ only in material_id.
                    Dictionary<string, object> material_new = new Dictionary<string, object>()
                    {
                        { "name", material.Type},
                        { "material_id", material.ID},
                        { "constitutive_law", constitutive_law},
                        { "Variables", Variables},
                        { "Tables", Tables}
                    };

                    // Both properties_id and material_id take material.ID, and every entry targets
                    // the IgaModelPart model part that the project parameters also name.
                    Dictionary<string, object> content = new Dictionary<string, object>()
                    {
                        { "model_part_name", "IgaModelPart"},
                        { "properties_id", material.ID},
                        { "Material", material_new}
                    };

                    constitutive_laws_arrayList.Add(content);
                }
            }

            Dictionary<string, object> materials = new Dictionary<string, object>()
            {
                { "properties", constitutive_laws_arrayList}
            };

            // No length limit change is made here, unlike for the geometry, so the serializer's
            // default limit applies to materials.json.
            var serializer = new JavaScriptSerializer();

            return serializer.Serialize(materials);
        }

        /// <summary>
        /// generates a physics.json string including all design elements, loads 
        /// and constraints
        /// </summary>
        /// <param name="ElementConditionDictionary"></param>
        /// <returns></returns>
        public string getPhysics(Dictionary<string, object> ElementConditionDictionary)
        {
            // Design elements come first and conditions follow in one element_condition_list. The
            // argument must be the dictionary from getGeometryJSON, since that result is the one
            // with both Elements and Conditions keys.
            List<Dictionary<string, object>> element_condition_list = new List<Dictionary<string, object>>();

            element_condition_list.AddRange((List<Dictionary<string, object>>)ElementConditionDictionary["Elements"]);
            element_condition_list.AddRange((List<Dictionary<string, object>>)ElementConditionDictionary["Conditions"]);


            Dictionary<string, object> physics = new Dictionary<string, object>()
            {
                { "element_condition_list", element_condition_list}
            };

            var serializer = new JavaScriptSerializer();

            return serializer.Serialize(physics);
        }

        /// <summary>
        /// creates a project parameter string
        /// </summary>
        /// <returns></returns>
        public string getProjectParameter()
        {

            // The problem name uses the analysis name with _kratos appended. A start time of 0 and
            // an end time of 0.1 with a time step of 0.1 give a single step.
            Dictionary<string, object> problem_data = new Dictionary<string, object>()
            {
                { "problem_name", analysis.Name + "_kratos"},
                { "model_part_name", "IgaModelPart"},
                { "echo_level", 0},
                { "parallel_type", "OpenMP"},
                { "start_time", 0},
                { "end_time", 0.1}
            };

            // These file names must stay in step with those startAnalysisKratos writes into the
            // analysis folder: geometry, physics.json and materials.json.
            Dictionary<string, object> model_import_settings = new Dictionary<string, object>()
            {
                { "input_type", "json"},
                { "input_filename", "geometry"},
                { "physics_filename", "physics.json" }
            };

            Dictionary<string, object> time_stepping = new Dictionary<string, object>()
            {
                { "time_step", 0.1 }
            };

            Dictionary<string, object> material_import_settings = new Dictionary<string, object>()
            {
                { "materials_filename", "materials.json" }
            };

            // The linear solver has its own limits of 500 iterations and tolerance 1e-9, separate
            // from the outer nonlinear iteration settings below.
            Dictionary<string, object> linear_solver_settings = new Dictionary<string, object>()
            {
                { "solver_type", "Super_LU"},
                { "max_iteration", 500},
                { "tolerance", 1e-9},
                { "scaling", false},
                { "verbosity", 1}
            };

            // The static nonlinear solve stops after at most 10 iterations and checks convergence
            // on the residual with relative tolerance 0.0001 and absolute tolerance 1e-9; the
            // displacement tolerances are set to the same values.
            Dictionary<string, object> solver_settings = new Dictionary<string, object>()
            {
                { "model_part_name", "IgaModelPart"},
                { "domain_size", 1},
                { "echo_level", 0},
                { "buffer_size", 2},
                { "analysis_type", "non_linear"},
                { "model_import_settings", model_import_settings},
                { "computing_model_part_name", "iga_computing_model_part"},
                { "material_import_settings", material_import_settings},
                { "time_stepping", time_stepping},
                { "rotation_dofs", false},
                { "reform_dofs_at_each_step", false},
                { "line_search", false},
                { "compute_reactions", true},
                { "block_builder", true},
                { "clear_storage", false},
                { "move_mesh_flag", true},

                { "convergence_criterion", "residual_criterion"},                           //"Standard" convergence criterion to use. This will define how it is determined if the KRATOS solution procedure reached convergence or diverged.
                { "displacement_relative_tolerance", 0.0001},                               //The relative tolerance for the displacements
                { "displacement_absolute_tolerance", 1e-9},                                 //The absolute tolerance for the displacements
                { "residual_relative_tolerance", 0.0001},                                   //The relative tolerance for the residual criterion
                { "residual_absolute_tolerance", 1e-9},                                     //The absolute tolerance for the residual criterion
                { "max_iteration", 10},
                { "solver_type", "static"},

                { "linear_solver_settings", linear_solver_settings},
                { "auxiliary_variables_list", new ArrayList{}},
                { "auxiliary_dofs_list", new ArrayList{}},
                { "auxiliary_reaction_list", new ArrayList{}}
            };

            // Dirichlet processes and Neumann processes are gathered separately from the plug-in's
            // property list.
            List<Dictionary<string, object>> processes = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> neumann_process_list = new List<Dictionary<string, object>>();


            // Properties are sorted by exact runtime type, so subclasses of these types match
            // neither branch. Edge couplings, edge coupling rotations, edge supports and vertex
            // supports go to the Dirichlet list, edge and surface loads go to the Neumann list,
            // and any other property adds no process.
            foreach (var property in TeDaSharpPlugIn.Instance.Properties)
            {
                if (property.GetType() == typeof(PropertyEdgeCoupling) || property.GetType() == typeof(PropertyEdgeCouplingRotation) || property.GetType() == typeof(PropertyEdgeSupport) || property.GetType() == typeof(PropertyVertexSupport)) processes.AddRange(property.getKratosProperty());
                else if (property.GetType() == typeof(PropertyEdgeLoad) || property.GetType() == typeof(PropertySurfaceLoad)) neumann_process_list.AddRange(property.getKratosProperty());

            }

            // The integration-domain output file shares the analysis-name and _kratos_0 stem with
            // the georhino geometry file; only geometry elements are written.
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                { "output_file_name", analysis.Name + "_kratos_0_integrationdomain.json"},
                { "model_part_name", "IgaModelPart"},
                { "output_geometry_elements", true},
                { "output_geometry_conditions", false},
                { "output_brep_elements", false},
                { "output_brep_conditions", false}
            };

            List<Dictionary<string, object>> additional_processes = new List<Dictionary<string, object>>();
            additional_processes.Add( new Dictionary<string, object>()
            {
                { "python_module", "iga_output_integration_domain_process" },
                { "Parameters", parameters }
            });

            Dictionary<string, object> processesNew = new Dictionary<string, object>()
            {
                { "additional_processes", additional_processes },
                { "dirichlet_process_list", processes },
                { "neumann_process_list", neumann_process_list }
            };

            // Output
            string[] nodal_results = {"DISPLACEMENT"};
            // Only nodal DISPLACEMENT is requested; the integration point result list is empty.
            ArrayList integration_point_results = new ArrayList();

            // Output is controlled by time with frequency 0.1, matching the single 0.1 time step,
            // and written to a .post.res file named after the analysis.
            Dictionary<string, object> parameters_output = new Dictionary<string, object>()
            {
                { "nodal_results", nodal_results },
                { "integration_point_results", integration_point_results },
                { "output_file_name", analysis.Name + "_kratos_0.post.res" },
                { "model_part_name", "IgaModelPart.StructuralAnalysis" },
                { "file_label", "step" },
                { "output_control_type", "time" },
                { "output_frequency", 0.1 }
            };

            List<Dictionary<string, object>> output_process_list = new List<Dictionary<string, object>>{ new Dictionary<string, object>()
                {
                    { "python_module", "iga_output_process" },
                    { "Parameters", parameters_output }
                }
            };

            Dictionary<string, object> output_processes = new Dictionary<string, object>()
            {
                { "output_process_list", output_process_list }
            };


            // The four blocks form the whole ProjectParameters.json, which startAnalysisKratos
            // writes as one line.
            Dictionary<string, object> project_parameter = new Dictionary<string, object>()
            {
                { "problem_data", problem_data },
                { "solver_settings", solver_settings },
                { "processes", processesNew },
                { "output_processes", output_processes }
            };

            var serializer = new JavaScriptSerializer();

            return serializer.Serialize(project_parameter);
        }

        /// <summary>
        /// get points and curve elements out of a brep element
        /// </summary>
        /// <param name="brep"></param>
        /// <param name="id"></param>
        /// <param name="counterCPs"></param>
        /// <param name="bc_ct"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public Dictionary<string, object> getNurbsGeometriesJSON(Brep brep, ref int id, ref int counterCPs, ref int bc_ct, int option)
        {
            // Get geometry params.
            List<Dictionary<string, object>> faces_arrayList = new List<Dictionary<string, object>>();
            // Which lists are filled depends on option: 1 fills Kratos design elements,
            // constraints, vertices and loads; 0 fills Carat elements, refinements, loads and load
            // cases; the others stay empty but are still returned for the matching option.
            List<Dictionary<string, object>> vertices_arrayList = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> designElements_arrayList = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> refinements_arrayList = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> loads_arrayList = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> constraints_arrayList = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> loadCases_arrayList = new List<Dictionary<string, object>>();

            BrepFaceList brepFaces = brep.Faces;

            foreach (BrepFace f in brepFaces)
            {

                // NURBS Description
                Surface underlyingSurface = f.UnderlyingSurface();

                // The untrimmed underlying surface is written as a NURBS surface; the face's
                // trimming is carried only by the boundary loops built below.
                NurbsSurface underlyingSurfaceNurbs = underlyingSurface.ToNurbsSurface();

                // The surface is expected to carry UserDataSurface, since its element data is used
                // below without a null test.
                TeDaSharp.UserData.UserDataSurface item = underlyingSurface.UserData.Find(typeof(TeDaSharp.UserData.UserDataSurface)) as TeDaSharp.UserData.UserDataSurface;

                List<Dictionary<string, object>> silings = new List<Dictionary<string, object>>();

                // Each face takes the next id; the element data and the surface's LastIndex entry
                // both record it, and getNurbsGeometriesEdgesJSON reads LastIndex to point the
                // edge topology at this face.
                id = id + 1;
                int element_id = id;

                //// dummy value
                int colors_counter = 0;

                item.myElementDataSurface.ID = element_id;
                underlyingSurface.UserDictionary.Set("LastIndex", element_id);

                if (option == 1)
                {
                    designElements_arrayList.Add(item.myElementDataSurface.getKratosPropertyElement(element_id));

                    // The vertex embedding call gets id by ref and may take further ids for the
                    // points it creates, so the next face's id can be more than one higher than
                    // this one.
                    Dictionary<string, object> embedding_data = item.myElementDataSurface.getKratosPropertiesVertices(ref id, element_id, ref colors_counter);

                    constraints_arrayList.AddRange((List<Dictionary<string, object>>)embedding_data["Properties"]);
                    silings.AddRange((List<Dictionary<string, object>>)embedding_data["EmbeddedPointsText"]);

                    vertices_arrayList.AddRange((List<Dictionary<string, object>>)embedding_data["VerticesText"]);
                    loads_arrayList.AddRange(item.myElementDataSurface.getKratosProperties(element_id));
                }
                else if (option == 0)
                {
                    designElements_arrayList.Add(item.myElementDataSurface.getCaratElementJSON(element_id));
                    refinements_arrayList.Add(item.myElementDataSurface.getCaratRefinementJSON(element_id));

                    // bc_ct is advanced before the load call and passed on by ref, so Carat
                    // boundary conditions are numbered across all faces and edges in visiting
                    // order.
                    bc_ct += 1;

                    Dictionary<string, object> load_data = item.myElementDataSurface.getCaratElementLoadsJSON(element_id, ref bc_ct);

                    loads_arrayList.AddRange((List<Dictionary<string, object>>)load_data["Loads"]);
                    loadCases_arrayList.AddRange((List<Dictionary<string, object>>)load_data["LoadCases"]);
                }

                // knot vector

                /// Knot vector in u-direction
                List<List<double>> knots = new List<List<double>>();

                // Rhino stores two fewer knots than the textbook form, so for a non-periodic
                // direction the first and last knots are repeated once more. A degree 2 direction
                // with 3 control points has Rhino knots 0,0,1,1 and is written as 0,0,0,1,1,1;
                // periodic directions are written as stored.
                knots.Add(new List<double>());
                if(!underlyingSurfaceNurbs.IsPeriodic(0)) knots[0].Add(underlyingSurfaceNurbs.KnotsU[0]);

                for (int k = 0; k < underlyingSurfaceNurbs.KnotsU.Count(); k++)
                {
                    knots[0].Add(underlyingSurfaceNurbs.KnotsU[k]);
                }

                if (!underlyingSurfaceNurbs.IsPeriodic(0)) knots[0].Add(underlyingSurfaceNurbs.KnotsU[underlyingSurfaceNurbs.KnotsU.Count() - 1]);

                /// Knot vector in v-direction
                knots.Add(new List<double>());

                if (!underlyingSurfaceNurbs.IsPeriodic(1)) knots[1].Add(underlyingSurfaceNurbs.KnotsV[0]);
                for (int k = 0; k < underlyingSurfaceNurbs.KnotsV.Count(); k++)
                {
                    knots[1].Add(underlyingSurfaceNurbs.KnotsV[k]);
                }
                if (!underlyingSurfaceNurbs.IsPeriodic(1)) knots[1].Add(underlyingSurfaceNurbs.KnotsV[underlyingSurfaceNurbs.KnotsV.Count() - 1]);

                // control points of face
                List<List<object>> controlPointsKratos = new List<List<object>>();

                // Control points are written with u varying fastest: a 3 by 2 grid comes out as
                // (0,0),(1,0),(2,0),(0,1),(1,1),(2,1). Each gets the next counterCPs number and is
                // stored as [number, [x, y, z, weight]].
                for (int i_v = 0; i_v < underlyingSurfaceNurbs.Points.CountV; i_v++)
                {
                    for (int i_u = 0; i_u < underlyingSurfaceNurbs.Points.CountU; i_u++)
                    {
                        counterCPs++;
                        ControlPoint cp = underlyingSurfaceNurbs.Points.GetControlPoint(i_u, i_v);
                        controlPointsKratos.Add(new List<object> { counterCPs, new List<double> { cp.Location.X, cp.Location.Y, cp.Location.Z, cp.Weight } });
                    }
                }

                // surface points
                Dictionary<string, object> surface_points = new Dictionary<string, object>()
                {
                    { "is_trimmed", true},
                    { "is_rational", underlyingSurfaceNurbs.IsRational},
                    { "degrees", new double[]{ underlyingSurfaceNurbs.Degree(0) , underlyingSurfaceNurbs.Degree(1)}},
                    { "knot_vectors", knots},
                    { "control_points", controlPointsKratos}
                };

                // Open Loops
                List<Dictionary<string, object>> boundary_loops = new List<Dictionary<string, object>>();

                // All loops of the brep are scanned, and only those whose face has this face's
                // underlying surface are kept, so each face lists its own outer and inner
                // boundaries.
                foreach (BrepLoop brepLoop in brep.Loops)
                {
                    if (underlyingSurface == brepFaces[brepLoop.Face.FaceIndex].UnderlyingSurface())
                    {
                        // trimming_curves

                        List<Dictionary<string, object>> trimming_curves = new List<Dictionary<string, object>>();
                        BrepTrimList brepTrimList = brepLoop.Trims;

                        for (int brepTrimId = 0; brepTrimId < brepTrimList.Count(); brepTrimId++)
                        {
                            BrepTrim brepTrim = brepTrimList[brepTrimId];
                            // The trim curve lies in the surface's parameter space. Trims without
                            // an edge are skipped below, so their trim indices do not appear among
                            // the trimming curves.
                            Curve brepTrimCurve = brep.Curves2D[brepTrim.TrimCurveIndex];

                            // Vertaves dont have edge
                            if (brepTrim.Edge != null)
                            {
                                NurbsCurve brepTrimCurveNurbs = brepTrimCurve.ToNurbsCurve();

                                // knot vector
                                List<double> knotVector = new List<double>();
                                // Trim knots are padded the same way as the surface knots, and
                                // active_range is then the first and last padded knot, which spans
                                // the whole trim domain.
                                if (!brepTrimCurveNurbs.IsPeriodic) knotVector.Add(brepTrimCurveNurbs.Knots[0]);
                                for (int j = 0; j < brepTrimCurveNurbs.Knots.Count(); j++)
                                {
                                    knotVector.Add(brepTrimCurveNurbs.Knots[j]);
                                }
                                if (!brepTrimCurveNurbs.IsPeriodic) knotVector.Add(brepTrimCurveNurbs.Knots[brepTrimCurveNurbs.Knots.Count() - 1]);

                                // control points
                                List<List<object>> controlPointsBRepTrim = new List<List<object>>();

                                // Trim control points take numbers from the same counterCPs
                                // sequence as the surface points, continuing from where the
                                // surface left off.
                                IEnumerable<ControlPoint> brepTrimsCP = brepTrimCurveNurbs.Points;

                                foreach (ControlPoint cp in brepTrimsCP)
                                {
                                    counterCPs++;
                                    controlPointsBRepTrim.Add(new List<object> { counterCPs, new List<double> { cp.Location.X, cp.Location.Y, cp.Location.Z, cp.Weight } });
                                }

                                List<double> nurbboundary = new List<double>() { knotVector.First(), knotVector.Last() };

                                Dictionary<string, object> points = new Dictionary<string, object>()
                                {
                                    { "is_rational", brepTrimCurveNurbs.IsRational},
                                    { "degree", brepTrimCurveNurbs.Degree},
                                    { "knot_vector", knotVector},
                                    { "active_range", nurbboundary},
                                    { "control_points", controlPointsBRepTrim}
                                };

                                // trim_index is Rhino's brep-wide trim index, the same value that
                                // edges give in their topology, which ties each edge to the face
                                // trims it bounds. curve_direction is always written as true.
                                trimming_curves.Add(new Dictionary<string, object>()
                                {
                                    { "trim_index", brepTrim.TrimIndex},
                                    { "curve_direction", true},
                                    { "parameter_curve", points}
                                });
                            }
                        }

                        string open_loop_type = "";

                        // Rhino loop types map to lower-case names except CurveOnSurface and
                        // PointOnSurface, which keep their mixed case; an unlisted type leaves the
                        // name empty.
                        switch (brepLoop.LoopType)
                        {
                            case BrepLoopType.Unknown:
                                open_loop_type = "unknown";
                                break;
                            case BrepLoopType.Outer:
                                open_loop_type = "outer";
                                break;
                            case BrepLoopType.Inner:
                                open_loop_type = "inner";
                                break;
                            case BrepLoopType.Slit:
                                open_loop_type = "slit";
                                break;
                            case BrepLoopType.CurveOnSurface:
                                open_loop_type = "CurveOnSurface";
                                break;
                            case BrepLoopType.PointOnSurface:
                                open_loop_type = "PointOnSurface";
                                break;
                            default:
                                break;
                        }
                        boundary_loops.Add(new Dictionary<string, object>()
                        {
                            { "loop_type", open_loop_type},
                            { "trimming_curves", trimming_curves}
                        });
                    }
                }

                List<Dictionary<string, object>> embedded_loops = new List<Dictionary<string, object>>();

                // faces

                Dictionary<string, object> face_data = new Dictionary<string, object>()
                {
                    { "brep_id", element_id},
                    { "swapped_surface_normal", false},
                    { "surface", surface_points},
                    { "boundary_loops", boundary_loops},
                    { "embedded_loops", embedded_loops},
                    { "embedded_points", silings}
                };
                // Each face is written as trimmed, with an unswapped normal and no embedded loops;
                // its embedded_points come from the option 1 vertex data and stay empty for option
                // 0.
                faces_arrayList.Add(face_data);
            }

            Dictionary<string, object> returnDictionary = new Dictionary<string, object>();
            // The returned keys depend on option: option 0 adds Refinements and LoadCases, any
            // other option adds Constraints instead, and callers must read only the keys their
            // option provides.
            if (option == 0)
            {
                returnDictionary = new Dictionary<string, object>()
                {
                    { "Faces", faces_arrayList },
                    { "Vertices", vertices_arrayList },
                    { "Elements", designElements_arrayList },
                    { "Refinements", refinements_arrayList },
                    { "Loads", loads_arrayList },
                    { "LoadCases", loadCases_arrayList },
                };
            }
            else
            {
                returnDictionary = new Dictionary<string, object>()
                {
                    { "Faces", faces_arrayList },
                    { "Vertices", vertices_arrayList },
                    { "Elements", designElements_arrayList },
                    { "Loads", loads_arrayList },
                    { "Constraints", constraints_arrayList }
                };
            }


            return returnDictionary;
        }

        /// <summary>
        /// get edges with support and loads out of a brep element
        /// </summary>
        /// <param name="brep"></param>
        /// <param name="id"></param>
        /// <param name="counterCPs"></param>
        /// <param name="bc_ct"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public Dictionary<string, object> getNurbsGeometriesEdgesJSON(Brep brep, ref int id, ref int counterCPs, ref int bc_ct, int option)
        {
            // Getting edges
            List<Dictionary<string, object>> edges_arrayList = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> vertices_arrayList = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> designElements_arrayList = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> refinements_arrayList = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> loads_arrayList = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> loadCases_arrayList = new List<Dictionary<string, object>>();

            foreach (var brepEdges in brep.Edges)
            {
                // Each edge takes the next id before its trims are visited; that id is its brep_id
                // in the JSON and is also written into the edge user data.
                id = id + 1;

                // Start Vertices

                var startVertex = brepEdges.Brep.Vertices[brepEdges.StartVertex.VertexIndex];
                var endVertex = brepEdges.Brep.Vertices[brepEdges.EndVertex.VertexIndex];

                List<Dictionary<string, object>> topology = new List<Dictionary<string, object>>();

                // An edge used by more than one trim, as between two faces or along a seam, gets a
                // rotation-coupling entry in the supports list under the edge's id.
                if (brepEdges.TrimIndices().Count() > 1)
                {
                    BRepElementEdgeCouplingRotation test = new BRepElementEdgeCouplingRotation();
                    vertices_arrayList.Add(test.getKratosProperty(id));
                }

                foreach (var trimIndex in brepEdges.TrimIndices())
                {
                    var trim = brepEdges.Brep.Trims[trimIndex];

                    // face_id comes from the LastIndex value stored while the faces were written,
                    // so getNurbsGeometriesJSON must already have run for this brep.
                    int trim_id = brepEdges.Brep.Surfaces[trim.Face.SurfaceIndex].UserDictionary.GetInteger("LastIndex");

                    // Edge user data is looked up on the 2D curve at the trim's index; when none
                    // is found, only the topology entry is written for this trim.
                    TeDaSharp.UserData.UserDataEdge item = brepEdges.Brep.Curves2D[trimIndex].UserData.Find(typeof(UserDataEdge)) as UserDataEdge;

                    Dictionary<string, object> topologiesNew;

                    // Data

                    if (item != null)
                    {
                        item.ID = id;

                        if (option == 1)
                        {
                            // With option 1, support and load dictionaries are kept only when
                            // non-empty, so trims without such data add nothing.
                            Dictionary<string, object> dic = item.getKratosPropertiesSupport(id);
                            if (dic.Count > 0) vertices_arrayList.Add(dic);

                            Dictionary<string, object> dic2 = item.getKratosPropertiesLoad(id);
                            if (dic2.Count > 0) loads_arrayList.Add(dic2);
                        }
                        else if (option == 0 )
                        {
                            // Each Carat call gets id and bc_ct by ref and may take further ids,
                            // which raises the id of the next edge; sub-results are kept only when
                            // non-empty.
                            Dictionary<string, object> KratosPropertiesSupport = item.getCaratPropertiesSupportJSON(ref id, trim.TrimIndex, trim_id, ref bc_ct);

                            if (KratosPropertiesSupport.Count > 0)
                            {
                                if (((Dictionary<string, object>)KratosPropertiesSupport["BRepElements"]).Count > 0) designElements_arrayList.Add((Dictionary<string, object>)KratosPropertiesSupport["BRepElements"]);
                                if (((Dictionary<string, object>)KratosPropertiesSupport["Refinements"]).Count > 0) refinements_arrayList.Add((Dictionary<string, object>)KratosPropertiesSupport["Refinements"]);
                                if (((List<Dictionary<string, object>>)KratosPropertiesSupport["Supports"]).Count > 0) vertices_arrayList.AddRange((List<Dictionary<string, object>>)KratosPropertiesSupport["Supports"]);
                            }

                            Dictionary<string, object> KratosPropertiesLoad = item.getCaratPropertiesLoadJSON(ref id, trim.TrimIndex, trim_id, ref bc_ct);

                            if (KratosPropertiesLoad.Count > 0)
                            {
                                if (((Dictionary<string, object>)KratosPropertiesLoad["BRepElements"]).Count > 0) designElements_arrayList.Add((Dictionary<string, object>)KratosPropertiesLoad["BRepElements"]);
                                if (((Dictionary<string, object>)KratosPropertiesLoad["Refinements"]).Count > 0) refinements_arrayList.Add((Dictionary<string, object>)KratosPropertiesLoad["Refinements"]);
                                if (((Dictionary<string, object>)KratosPropertiesLoad["Loads"]).Count > 0) loads_arrayList.Add((Dictionary<string, object>)KratosPropertiesLoad["Loads"]);
                                if (((Dictionary<string, object>)KratosPropertiesLoad["LoadCases"]).Count > 0) loadCases_arrayList.Add((Dictionary<string, object>)KratosPropertiesLoad["LoadCases"]);
                            }

                        }
                    }

                    // Direction

                    topologiesNew = new Dictionary<string, object>()
                    {
                        { "face_id", trim_id },
                        { "trim_index", trim.TrimIndex},
                        { "relative_direction", !trim.IsReversed()}
                    };

                    // relative_direction is true when the trim runs the same way as the edge,
                    // since it is the negation of IsReversed.
                    topology.Add(topologiesNew);

                }

                //// Control points

                NurbsCurve curvesNurbs = brep.Curves3D[brepEdges.EdgeIndex].ToNurbsCurve();
                // Edge control points continue the shared counterCPs numbering after the face and
                // trim points of the same brep.
                List<List<object>> control_points = new List<List<object>>();
                foreach (var cp in curvesNurbs.Points)
                {
                    counterCPs++;
                    control_points.Add(new List<object>{ counterCPs, new List<double>{ cp.Location.X, cp.Location.Y, cp.Location.Z, cp.Weight } });
                }

                //// Knot vector

                List<double> knot_vector = new List<double>();

                // The edge knot vector is padded like the others: non-periodic curves get their
                // first and last knots repeated once more.
                if (!curvesNurbs.IsPeriodic) knot_vector.Add(curvesNurbs.Knots[0]);

                for (int i = 0; i < curvesNurbs.Knots.Count(); i++)
                {
                    knot_vector.Add(curvesNurbs.Knots[i]);
                }

                if (!curvesNurbs.IsPeriodic) knot_vector.Add(curvesNurbs.Knots[curvesNurbs.Knots.Count() - 1]);

                double param_start;
                double param_end;

                // The ends of the edge's 3D curve are projected onto its NURBS form to get the
                // active parameter range; a maximum distance of 0.0 puts no limit on the search.
                curvesNurbs.ClosestPoint(brep.Curves3D[brepEdges.EdgeIndex].PointAtStart, out param_start, 0.0);
                curvesNurbs.ClosestPoint(brep.Curves3D[brepEdges.EdgeIndex].PointAtEnd, out param_end, 0.0);

                List<double> nurbboundary = new List<double>() { param_start, param_end };

                // Unlike the trim curves, the 3D edge curve is written without an is_rational
                // entry.
                Dictionary<string, object> curve_points = new Dictionary<string, object>()
                {
                    { "degree", curvesNurbs.Degree},
                    { "knot_vector", knot_vector},
                    { "active_range", nurbboundary},
                    { "control_points", control_points}
                };

                // The edge is keyed by its own id and lists one topology entry per trim, pointing
                // at the face ids set during the face pass.
                Dictionary<string, object> edge_dict = new Dictionary<string, object>()
                {
                    { "brep_id", id},
                    { "3d_curve", curve_points},
                    { "topology", topology}
                };

                edges_arrayList.Add(edge_dict);
            }

            Dictionary<string, object> returnDictionary = new Dictionary<string, object>();
            // Option 1 returns edges, supports and loads only; option 0 also returns BRep
            // elements, refinements and load cases, and any other option gives an empty
            // dictionary.
            if (option == 1)
            {
                returnDictionary = new Dictionary<string, object>()
                {
                    { "Edges", edges_arrayList },
                    { "Supports", vertices_arrayList },
                    { "Loads", loads_arrayList }
                };
            }
            else if (option == 0)
            {
                returnDictionary = new Dictionary<string, object>()
                {
                    { "Edges", edges_arrayList },
                    { "BRepElements", designElements_arrayList },
                    { "Refinements", refinements_arrayList },
                    { "Supports", vertices_arrayList },
                    { "Loads", loads_arrayList },
                    { "LoadCases", loadCases_arrayList }
                };
            }

            return returnDictionary;
        }

        /// <summary>
        /// get edges with support and load from a curve element
        /// </summary>
        /// <param name="curve"></param>
        /// <param name="id"></param>
        /// <param name="counterCPs"></param>
        /// <param name="bc_ct"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public Dictionary<string, object> getNurbsGeometriesCurvesJSON(Curve curve, ref int id, ref int counterCPs, ref int bc_ct, int option)
        {

            // Getting curves
            List<Dictionary<string, object>> edges_arrayList = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> vertices_arrayList = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> designElements_arrayList = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> refinements_arrayList = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> loads_arrayList = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> loadCases_arrayList = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> constraints_arrayList = new List<Dictionary<string, object>>();

            // Curves without UserDataCurve still get an edge entry, but with no element, load or
            // embedded data.
            TeDaSharp.UserData.UserDataCurve curveBoundaryData = curve.UserData.Find(typeof(UserDataCurve)) as UserDataCurve;

            if (curveBoundaryData != null)
            {
                // The curve's element data takes the current id, and last_trim_index restarts at 0
                // on each export, so trim indices from the vertex data and from later point
                // embedding start fresh.
                curveBoundaryData.myElementDataCurve.ID = id;
                curveBoundaryData.last_trim_index = 0;

                if (option == 1)
                {
                    designElements_arrayList.Add(curveBoundaryData.myElementDataCurve.getCaratElementJSON(id));
                    loads_arrayList.AddRange(curveBoundaryData.myElementDataCurve.getKratosProperties(id));

                    // last_trim_index is copied to a local, passed by ref to the vertex call and
                    // written back, so the curve keeps the last trim index handed out.
                    int last_trim_index = curveBoundaryData.last_trim_index;

                    Dictionary<string, object> Vertices = curveBoundaryData.myElementDataCurve.getCaratPropertiesVerticesJSON(ref last_trim_index, id, ref bc_ct);


                    constraints_arrayList.AddRange((List<Dictionary<string, object>>)Vertices["EmbeddedGeometries"]);
                    curveBoundaryData.last_trim_index = last_trim_index;
                }
                else if (option == 0)
                {
                    designElements_arrayList.Add(curveBoundaryData.myElementDataCurve.getCaratElementJSON(id));
                    refinements_arrayList.Add(curveBoundaryData.myElementDataCurve.getCaratRefinementJSON(id));
                    
                    // bc_ct is advanced before the load call, as for faces, so the curve's
                    // conditions continue the shared numbering.
                    bc_ct += 1;
                    Dictionary<string, object> LoadsOld = curveBoundaryData.myElementDataCurve.getCaratPropertiesLoadsJSON(id, ref bc_ct);
                    constraints_arrayList.AddRange((List<Dictionary<string, object>>)LoadsOld["EmbeddedGeometries"]);
                    loads_arrayList.AddRange((List<Dictionary<string, object>>)LoadsOld["Loads"]);
                    loadCases_arrayList.AddRange((List<Dictionary<string, object>>)LoadsOld["LoadCases"]);

                    int last_trim_index = curveBoundaryData.last_trim_index;

                    Dictionary<string, object> Vertices = curveBoundaryData.myElementDataCurve.getCaratPropertiesVerticesJSON(ref last_trim_index, id, ref bc_ct);

                    constraints_arrayList.AddRange((List<Dictionary<string, object>>)Vertices["EmbeddedGeometries"]);
                    loads_arrayList.AddRange((List<Dictionary<string, object>>)Vertices["Loads"]);
                    loadCases_arrayList.AddRange((List<Dictionary<string, object>>)Vertices["LoadCases"]);
                    curveBoundaryData.last_trim_index = last_trim_index;
                }
            }

            // The topology stays empty because a free curve bounds no face.
            List<Dictionary<string, object>> topology = new List<Dictionary<string, object>>();

            //// Control points
            NurbsCurve curvesNurbs = curve.ToNurbsCurve();
            List<List<object>> control_points = new List<List<object>>();
            // Curve control points take the next counterCPs numbers in order and are stored as
            // [number, [x, y, z, weight]].
            foreach (var cp in curvesNurbs.Points)
            {
                counterCPs++;
                control_points.Add(new List<object> { counterCPs, new List<double> { cp.Location.X, cp.Location.Y, cp.Location.Z, cp.Weight } });
            }

            //// Knot vector
            List<double> knot_vector = new List<double>();
            if (!curvesNurbs.IsPeriodic) knot_vector.Add(curvesNurbs.Knots[0]);

            for (int i = 0; i < curvesNurbs.Knots.Count(); i++)
            {
                knot_vector.Add(curvesNurbs.Knots[i]);
            }

            if (!curvesNurbs.IsPeriodic) knot_vector.Add(curvesNurbs.Knots[curvesNurbs.Knots.Count() - 1]);

            // active_range is taken from the padded knot vector, so it spans the curve's whole
            // knot domain.
            Dictionary<string, object> curve_points = new Dictionary<string, object>()
            {
                { "degree", curvesNurbs.Degree},
                { "knot_vector", knot_vector},
                { "active_range", new List<double>{ knot_vector[0], knot_vector[knot_vector.Count-1] } },
                { "control_points", control_points}
            };

            // embedded_points holds the EmbeddedGeometries entries gathered above; getGeometryJSON
            // may later add coupling points to this same list.
            Dictionary<string, object> edge_dict = new Dictionary<string, object>()
            {
                { "brep_id", id},
                { "3d_curve", curve_points},
                { "topology", topology },
                { "embedded_points", constraints_arrayList }
            };

            edges_arrayList.Add(edge_dict);

            Dictionary<string, object> returnDictionary = new Dictionary<string, object>();
            // Option 1 returns edges, the refinement list under Supports, and loads; option 0
            // returns the full Carat set.
            if (option == 1)
            {
                returnDictionary = new Dictionary<string, object>()
                {
                    { "Edges", edges_arrayList },
                    { "Supports", refinements_arrayList },
                    { "Loads", loads_arrayList }
                };
            }
            else if (option == 0)
            {
                returnDictionary = new Dictionary<string, object>()
                {
                    { "Edges", edges_arrayList },
                    { "Elements", designElements_arrayList },
                    { "Refinements", refinements_arrayList },
                    { "Supports", vertices_arrayList },
                    { "Loads", loads_arrayList },
                    { "LoadCases", loadCases_arrayList }
                };
            }

            return returnDictionary;
        }


        /// <summary>
        /// gets a string with all general parameters of the carat file in json format
        /// </summary>
        /// <returns></returns>
        public virtual Dictionary<string, object> getCaratProblemJSON()
        {
            // The Carat problem block holds only MASTERJOB set to 1.
            Dictionary<string, object> returnDictionary = new Dictionary<string, object>()
            {
                { "MASTERJOB", 1 }
            };

            return returnDictionary;
        }

        /// <summary>
        /// gets a string with all solver parameters of carat file in json format
        /// </summary>
        /// <returns></returns>
        protected virtual Dictionary<string, object> getPCSolverELBlockJSON()
        {
            // The solver block lists two solvers, MKL_PARDISO with id 1 and Cuthill-McKee
            // bandwidth ordering, and CROUT_SKYLINE with id 2.
            Dictionary<string, object> returnDictionary = new Dictionary<string, object>()
            {
                { "MKL_PARDISO", new Dictionary<string, object>{
                    {"ID", 1 },
                    {"BANDWIDTH", "CUTHILL_MCKEE" }
                } },
                { "CROUT_SKYLINE", new Dictionary<string, object>{
                    {"ID", 2 }
                }}
            };

            return returnDictionary;
        }

        /// <summary>
        /// gets a string with all domain parameters of carat file in json format
        /// </summary>
        /// <returns></returns>
        protected virtual Dictionary<string, object> getCaratDomainBlockJSON()
        {
            // The domain block has id 1 and ELEMENTS 1.
            Dictionary<string, object> returnDictionary = new Dictionary<string, object>()
            {
                { "ID", 1},
                { "ELEMENTS", 1}
            };

            return returnDictionary;
        }

        /// <summary>
        /// gets a string with all output parameters of the storage file in json format
        /// </summary>
        /// <returns></returns>
        protected virtual Dictionary<string, object> getOutputBlockJSON()
        {
            // The output block is empty; getCaratProjectParameter takes its OUTPUT block from the
            // plug-in's output options.
            Dictionary<string, object> returnDictionary = new Dictionary<string, object>();

            return returnDictionary;
        }

        /// <summary>
        /// gets a string with all output parameters of the storage file in json format
        /// </summary>
        /// <returns></returns>
        protected virtual Dictionary<string, object> getELPartBlockJSON()
        {
            // A single part with id 1 named Support is declared.
            Dictionary<string, object> returnDictionary = new Dictionary<string, object>()
            {
                { "ID", 1},
                { "NAME", "Support"}
            };

            return returnDictionary;
        }

        /// <summary>
        /// generates a string for the geometry.json
        /// uses the function getNurbsGeometriesJSON to format all rhino elements in a json like string format
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, object> getCaratGeometryJSON()
        {
            // List of all elements
            List<RhinoObject> elements = getElementsWithUserData();

            List<Dictionary<string, object>> breps_arrayList = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> designElements_arrayList = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> designElements_BRep_arrayList = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> refinements_arrayList = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> loads_arrayList = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> constraints_arrayList = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> loadCases_arrayList = new List<Dictionary<string, object>>();

            // Here the counters are passed in parameter order: index as id, counterCPs for control
            // points, bc_ct for boundary conditions.
            int index = 0;
            int counterCPs = 0;
            int bc_ct = 0;

            foreach (var item in elements)
            {
                index++;

                Dictionary<string, object> faces_elementList = getNurbsGeometriesJSON(item.Geometry as Brep, ref index, ref counterCPs, ref bc_ct, 0);

                // Each key is copied only if the callee returned it, because the option 0 results
                // of the three geometry methods carry different key sets.
                if (faces_elementList.ContainsKey("Elements")) designElements_arrayList.AddRange((List<Dictionary<string, object>>)faces_elementList["Elements"]);
                if (faces_elementList.ContainsKey("Refinements")) refinements_arrayList.AddRange((List<Dictionary<string, object>>)faces_elementList["Refinements"]);
                if (faces_elementList.ContainsKey("Supports")) constraints_arrayList.AddRange((List<Dictionary<string, object>>)faces_elementList["Supports"]);
                if (faces_elementList.ContainsKey("Loads")) loads_arrayList.AddRange((List<Dictionary<string, object>>)faces_elementList["Loads"]);
                if (faces_elementList.ContainsKey("LoadCases")) loadCases_arrayList.AddRange((List<Dictionary<string, object>>)faces_elementList["LoadCases"]);


                Dictionary<string, object> faces_loadSupportList = getNurbsGeometriesEdgesJSON(item.Geometry as Brep, ref index, ref counterCPs, ref bc_ct, 0);

                if (faces_loadSupportList.ContainsKey("BRepElements")) designElements_BRep_arrayList.AddRange((List<Dictionary<string, object>>)faces_loadSupportList["BRepElements"]);
                if (faces_loadSupportList.ContainsKey("Refinements")) refinements_arrayList.AddRange((List<Dictionary<string, object>>)faces_loadSupportList["Refinements"]);
                if (faces_loadSupportList.ContainsKey("Supports")) constraints_arrayList.AddRange((List<Dictionary<string, object>>)faces_loadSupportList["Supports"]);
                if (faces_loadSupportList.ContainsKey("Loads")) loads_arrayList.AddRange((List<Dictionary<string, object>>)faces_loadSupportList["Loads"]);
                if (faces_loadSupportList.ContainsKey("LoadCases")) loadCases_arrayList.AddRange((List<Dictionary<string, object>>)faces_loadSupportList["LoadCases"]);


                // brep_id is index after the faces and edges were numbered, so it equals the last
                // id those calls used. With nothing extra used, a first brep of two faces and
                // three edges gets faces 2 and 3, edges 4 to 6, and brep_id 6.
                breps_arrayList.Add(new Dictionary<string, object>()
                    {
                       { "brep_id", index},
                       { "faces", faces_elementList["Faces"]},
                       { "edges", faces_loadSupportList["Edges"]}
                    });
            }

            // List of all curves
            List<RhinoObject> curves = getCurves();

            foreach (var item in curves)
            {
                // curve

                index++;
                // The curve's id is taken before the call, and the curve method does not advance
                // id, so the wrapping entry and its single edge share this id.
                int index_curve = index;

                Curve geometry = item.Geometry as Curve;

                Dictionary<string, object> curve_elementList = getNurbsGeometriesCurvesJSON(geometry, ref index, ref counterCPs, ref bc_ct, 0);

                if (curve_elementList.ContainsKey("Elements")) designElements_arrayList.AddRange((List<Dictionary<string, object>>)curve_elementList["Elements"]);
                if (curve_elementList.ContainsKey("BRepElements")) designElements_BRep_arrayList.AddRange((List<Dictionary<string, object>>)curve_elementList["BRepElements"]);
                if (curve_elementList.ContainsKey("Refinements")) refinements_arrayList.AddRange((List<Dictionary<string, object>>)curve_elementList["Refinements"]);
                if (curve_elementList.ContainsKey("Supports")) constraints_arrayList.AddRange((List<Dictionary<string, object>>)curve_elementList["Supports"]);
                if (curve_elementList.ContainsKey("Loads")) loads_arrayList.AddRange((List<Dictionary<string, object>>)curve_elementList["Loads"]);
                if (curve_elementList.ContainsKey("LoadCases")) loadCases_arrayList.AddRange((List<Dictionary<string, object>>)curve_elementList["LoadCases"]);

                // Curve entries carry only edges and no faces key.
                breps_arrayList.Add(new Dictionary<string, object>()
                    {
                       { "brep_id", index_curve},
                       { "edges", curve_elementList["Edges"]}
                    });
            }


            Dictionary<string, object> device_settings = new Dictionary<string, object>()
            {
                { "breps", breps_arrayList}
            };

            var serializer = new JavaScriptSerializer();
            serializer.MaxJsonLength = Int32.MaxValue - 4;
            string geometryJSON = serializer.Serialize(device_settings);

            // Unlike getGeometryJSON, this result carries BRepElements, Refinements, Supports,
            // Loads and LoadCases, all of which getCaratProjectParameter reads.
            return new Dictionary<string, object>() { { "Geometry", geometryJSON }, { "Elements", designElements_arrayList }, { "BRepElements", designElements_BRep_arrayList }, { "Refinements", refinements_arrayList }, { "Supports", constraints_arrayList }, { "Loads", loads_arrayList }, { "LoadCases", loadCases_arrayList } };
        }

        /// <summary>
        /// fomats rhino edge elements in a json like string format
        /// </summary>
        /// <param name="e"></param>
        /// <param name="index"></param>
        /// <param name="counterCPs"></param>
        /// <returns></returns>
        private Dictionary<string, object> handleNurbsCurveJSON(Curve e, ref int index, ref int counterCPs)
        {

            List<Dictionary<string, object>> designElements = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> designElements_BRep = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> designElements_Supports = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> designElements_Refinements = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> designElements_Text = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> designElements_LoadCases = new List<Dictionary<string, object>>();


            // Only curves carrying UserDataEdge produce anything; other curves return empty lists.
            TeDaSharp.UserData.UserDataEdge item_curve = e.UserData.Find(typeof(TeDaSharp.UserData.UserDataEdge)) as TeDaSharp.UserData.UserDataEdge;

            if (item_curve != null)
            {
                // relPatchPar and relElID form the first half of each coupling's parameter and
                // geometry pairs; the second half comes from entry 1 of the coupling's
                // connectingIDs_par and connectingIDs arrays.
                int trim_id = item_curve.relPatchPar;
                int curve_id = item_curve.relElID;

                foreach (var bRepElementCoupling in item_curve.coupling)
                {

                    if (bRepElementCoupling != null)
                    {

                        int[] option_parameter = { trim_id, bRepElementCoupling.connectingIDs_par[1] };
                        int[] option_geometry = { curve_id, bRepElementCoupling.connectingIDs[1] };
                        Dictionary<string, object> KratosProperties = item_curve.getCaratPropertiesCouplingJSON(index, option_parameter, option_geometry);
                        designElements_BRep.Add((Dictionary<string, object>)KratosProperties["BRepElements"]);
                        designElements_Refinements.Add((Dictionary<string, object>)KratosProperties["Refinements"]);

                        // index advances by one after each non-null coupling, so each coupling
                        // gets its own id.
                        index = index + 1;
                    }
                }

                if (item_curve.support != null)
                {
                    // Support output gets index and counterCPs by ref; its BRep element and
                    // refinement go to their lists and its supports are appended.
                    Dictionary<string, object> new_temp_list = item_curve.getCaratPropertiesSupportJSON(ref index, trim_id, curve_id, ref counterCPs);

                    designElements_BRep.Add((Dictionary<string, object>)new_temp_list["BRepElements"]);
                    designElements_Refinements.Add((Dictionary<string, object>)new_temp_list["Refinements"]);

                    designElements_Supports.AddRange((List<Dictionary<string, object>>)new_temp_list["Supports"]);
                }

                if (item_curve.load != null)
                {
                    // Load output also gets index and counterCPs by ref; its load and load case
                    // join the supports and load-case lists.
                    Dictionary<string, object> new_temp_list = item_curve.getCaratPropertiesLoadJSON(ref index, curve_id, trim_id, ref counterCPs);

                    designElements_BRep.Add((Dictionary<string, object>)new_temp_list["BRepElements"]);
                    designElements_Refinements.Add((Dictionary<string, object>)new_temp_list["Refinements"]);

                    designElements_Supports.Add((Dictionary<string, object>)new_temp_list["Loads"]);
                    designElements_LoadCases.Add((Dictionary<string, object>)new_temp_list["LoadCases"]);
                }
            }
            // localList and DesignElementsText are returned as created, holding no entries.
            return new Dictionary<string, object>()
            {
                { "localList", designElements},
                { "DesignElementsText", designElements_Text},
                { "BRepNurbsText", designElements_BRep},
                { "RefinementText", designElements_Refinements},
                { "LoadSupportText", designElements_Supports},
                { "LoadCaseText", designElements_LoadCases},
            };
        }

        /// <summary>
        /// fomats rhino vertices point elements in a json like string format
        /// </summary>
        /// <param name="e"></param>
        /// <param name="index"></param>
        /// <param name="counterCPs"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        private Dictionary<string, object> handleSinglePointJSON(Point e, ref int index, ref int counterCPs, int option)
        {

            Dictionary<string, object> designElements = new Dictionary<string, object>();

            // index advances for every point, even one without user data, so each point shifts
            // later ids by one.
            index = index + 1;

            TeDaSharp.UserData.UserDataPoint item = e.UserData.Find(typeof(UserDataPoint)) as UserDataPoint;

            if (item != null)
            {
                // The point's user data takes the new index as its ID.
                item.ID = index;

                if (item.coupling != null)
                {
                    if (option == 1)
                    {
                        // The coupling geometry gets the point's id as a one-element list of
                        // double and its 3D location, replacing any values set there, and
                        // counterCPs then advances by one.
                        Dictionary<string, object> bRepElement = item.getKratosPropertiesCouplingJSON(counterCPs);
                        ((Dictionary<string, object>)bRepElement["Geometry"])["brep_id"] = new List<double>() { (double)index };
                        ((Dictionary<string, object>)bRepElement["Geometry"])["3d_point"] = new List<double>() { e.Location.X, e.Location.Y, e.Location.Z };

                        designElements = bRepElement;
                        counterCPs = counterCPs + 1;
                    }
                    else if (option == 0)
                    {
                        Dictionary<string, object> bRepElement = item.getCaratPropertiesCouplingJSON(counterCPs);
                        ((Dictionary<string, object>)bRepElement["Geometry"])["brep_id"] = new List<double>() { (double)index };
                        ((Dictionary<string, object>)bRepElement["Geometry"])["3d_point"] = new List<double>() { e.Location.X, e.Location.Y, e.Location.Z };

                        designElements = bRepElement;
                        counterCPs = counterCPs + 1;
                    }

                }
                else if (item.connecting != null)
                {
                    // For connecting points only the BRepElements part is returned, whatever the
                    // option, and counterCPs advances by one.
                    designElements = (Dictionary<string, object>)item.getCaratPropertiesConnectingJSON(counterCPs)["BRepElements"];
                    counterCPs = counterCPs + 1;
                }
            }

            // The dictionary is empty when the point has neither coupling nor connecting data;
            // callers test Count before reading it.
            return designElements;
        }



        /// <summary>
        /// writes the carat json input files and calls the carat exe file with the generated json file
        /// </summary>
        /// <returns></returns>
        public virtual bool startAnalysisJSON()
        {
            // The output folder is derived exactly as in startAnalysisKratos, from the plug-in
            // folder plus the analysis name.
            string pluginPath = Rhino.PlugIns.PlugIn.PathFromId(new Guid("ce983e9d-72de-4a79-8832-7c374e6e26de"));

            string pluginPathFormat = pluginPath.Replace("\\", "/");
            int pos = pluginPathFormat.LastIndexOf("/");
            string resultString = pluginPathFormat.Substring(0, pos + 1);
            string jsonPath = resultString + analysis.Name;

            Directory.CreateDirectory(jsonPath);

            Rhino.RhinoApp.WriteLine(pluginPath);

            try
            {
                // The Carat geometry must come from getCaratGeometryJSON, since the project file
                // reads keys that only its result provides.
                Dictionary<string, object> geometry = getCaratGeometryJSON();

                File.WriteAllLines(jsonPath + "/"+ analysis.Name+ "_geometry.json", new List<string>() { (string)geometry["Geometry"] });
                // The project file refers to the geometry file by its bare name, analysis name
                // plus _geometry.json, so both files must stay in the same folder.
                File.WriteAllLines(jsonPath + "/" + analysis.Name + ".json", new List<string>() { getCaratProjectParameter(geometry) });
            }
            catch
            {
                // Any failure while building or writing is only logged, and the run below is still
                // attempted.
                Rhino.RhinoApp.WriteLine("Json output not possible. Possible error string too long.");
            }

            try
            {
                // carat exe file path
                string carat = "\"" + resultString + "carat.exe\"";

                // Process.Start returns without waiting, so this method returns while the solver
                // may still be running.
                System.Diagnostics.Process.Start(carat, "\"" + jsonPath + "/" + analysis.Name + ".json\"");
            }
            catch (System.Exception)
            {
                // Any exception while starting the process is reported as a missing executable.
                Rhino.RhinoApp.WriteLine("WARNING: carat.exe not found!");
            }

            // Returns true whatever happened in either step.
            return true;
        }

        /// <summary>
        /// genereates a carat project parameter carat string from all geometry, material, prop etc. strings
        /// </summary>
        /// <param name="geometry"></param>
        /// <returns></returns>
        public string getCaratProjectParameter(Dictionary<string, object> geometry)
        {
            List<Dictionary<string, object>> materials = new List<Dictionary<string, object>>();
            List<Dictionary<string, object>> properties = new List<Dictionary<string, object>>();

            Dictionary<string, object> surfaceLoads = new Dictionary<string, object>();
            Dictionary<string, object> elementLoads = new Dictionary<string, object>();
            Dictionary<string, object> pres_vert = new Dictionary<string, object>();

            Dictionary<string, object> kin_vert = new Dictionary<string, object>();
            Dictionary<string, object> _vertices_kin = new Dictionary<string, object>();

            List<Dictionary<string, object>> ldcurves = new List<Dictionary<string, object>>();

            List<int> n_d = new List<int>();

            List<Rhino.Geometry.GeometryBase> hallo = new List<Rhino.Geometry.GeometryBase>();
            List<Curve> curves = new List<Curve>();

            // All plug-in materials are exported here, with no type filter, unlike materials.json
            // for Kratos.
            foreach (var material in TeDaSharpPlugIn.Instance.Materials) materials.Add(material.getCaratMaterialJSON());

            foreach (var property in TeDaSharpPlugIn.Instance.Properties) {
                properties.Add(property.getCaratPropertyJSON());

                // n_d collects the propertyIDs of properties flagged is_fofi_ele and is passed to
                // the analysis block.
                if(property.is_fofi_ele) n_d.Add(property.propertyID);
            }
            
            // Load-displacement curves come from the plug-in's LDCurves list, each serialized by
            // its own method.
            foreach (var curve in TeDaSharpPlugIn.Instance.LDCurves) ldcurves.Add(curve.getCaratLDCurveJSON());

            // The blocks are assembled into one project dictionary; the geometry lists are cast by
            // key, so a dictionary lacking any of these keys throws KeyNotFoundException here.
            Dictionary<string, object> cimport = new Dictionary<string, object>()
            {
                { "PROBLEM", getCaratProblemJSON() },
                { "ANALYSIS", analysis.getCaratAnalysisJSON(n_d) },
                { "SOLVER", getPCSolverELBlockJSON() },
                { "OUTPUT", TeDaSharpPlugIn.Instance.OutputOptions.getCaratOutputJSON(analysis.Name) },
                { "PARTS", getELPartBlockJSON() },
                { "MATERIALS", materials },
                { "PROPERTIES", properties },
                { "GEOMETRY", analysis.Name + "_geometry.json" },
                { "ELEMENTS", (List<Dictionary<string, object>>)geometry["Elements"] },
                { "DOMAIN", getCaratDomainBlockJSON() },
                { "BREPELEMENTS", (List<Dictionary<string, object>>)geometry["BRepElements"] },
                { "REFINEMENT", (List<Dictionary<string, object>>)geometry["Refinements"] },
                { "SUPPORTS", (List<Dictionary<string, object>>)geometry["Supports"] },
                { "LOADS", (List<Dictionary<string, object>>)geometry["Loads"] },
                { "LOADCASES", (List<Dictionary<string, object>>)geometry["LoadCases"] },
                { "LOADCURVES", ldcurves },
            };

            var serializer = new JavaScriptSerializer();

            return serializer.Serialize(cimport);
        }
    }
}
