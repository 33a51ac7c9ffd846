/*
 * Runs the full analysis through the external Carat++ solver and checks what it writes to and
 * reads back from the working directory. The tests cover how results are loaded into the model,
 * culture-independent number formatting, solving in the background from the context menu along
 * with saving that choice, how a failed run is reported, and the message each postprocessing
 * component gives for a load case absent from the results.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Quarelin.Postprocessing.GUI;
using Quarelin.Preprocessing;
using Xunit;

namespace Quarelin.Tests
{
    public class SolverTests : ChainTest
    {
        [Fact]
        public void Solver_RunsCaratAndLoadsItsResultsIntoTheModel()
        {
            // Load of 2.0, which gives a total reaction of 2 × 10 × 5 = 100.
            SurfaceChain(2.0);
            Solve();
            Assert.Empty(Errors(Solver));
            var m = Result();
            Assert.True(m.IsSolved && m.ResultsLoaded);
            Assert.Equal(1, m.LastLoadCaseWResults);
            // The input text kept in the model matches the file written into the working directory
            // line by line.
            Assert.Equal(m.InputText, File.ReadAllLines(Path.Combine(Dir, "MyAnalysis.txt")));
            var face = Parts().Single();
            Assert.Equal(Enumerable.Range(1, 64), face.CPs.Keys.OrderBy(k => k));   // (3 + 5)² nodes for p=q=3, subdivision 5
            Assert.Equal(400, face.GPts.Count);                                      // (p+1)(q+1) per span, 5 × 5 spans
            var reactions = CpResults(1, "Support Force");
            // The reactions sum to (0, 0, 100) after rounding to 6 decimals.
            Assert.Equal(new[] { 0, 0, 100.0 }, Enumerable.Range(0, 3).Select(k => Math.Round(reactions.Sum(r => r[k]), 6)));   // 2 kN/m² on 10 × 5 m
            double sag = CpResults(1, "Displacement").Min(r => r[2]);
            Assert.True(sag < 0);

            Set(Load, 3, 4.0);
            Load.ExpireSolution(true);
            // The analysis is linear, so doubling the load doubles the sag.
            Assert.Equal(2 * sag, CpResults(1, "Displacement").Min(r => r[2]), 6);
        }

        [Fact]
        public void Solver_WritesAndReadsCaratNumbersWithADecimalPointUnderACommaCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // Under de-DE the decimal separator is a comma; the input file must still contain a
            // point, and the results must parse back to 2.5 × 50 = 125.
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                SurfaceChain(2.5);
                Solve();
                Assert.Empty(Errors(Solver));
                // The leading spaces belong to the expected line.
                Assert.Contains("  DENS = 78.5", Result().InputText);
                var reactions = CpResults(1, "Support Force");
                Assert.Equal(125.0, Math.Round(reactions.Sum(r => r[2]), 6));
            }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
        }

        [Fact]
        public void Solver_NoFreezingMenuSolvesInTheBackgroundAndIsSaved()
        {
            SurfaceChain();
            Solve();
            var item = Menu(Solver)["No Freezing of Canvas While Solving"];
            Assert.False(item.Checked);
            item.PerformClick();
            // Right after the click the run is still going, the nickname shows it, and the output
            // is empty.
            Assert.Equal("Solving...", Solver.NickName);   // the canvas is free, no result yet
            Assert.Empty(Out(Solver, 0));
            // Polls for up to 200 × 50 ms = 10 s, pumping messages so the finished run can be
            // delivered back to the component.
            for (int i = 0; i < 200 && Out(Solver, 0).Count == 0; i++) { Application.DoEvents(); Thread.Sleep(50); }   // the canvas' message loop
            Assert.Equal("Analysis completed!", Solver.NickName);
            Assert.True(Result().IsSolved);
            Assert.Equal(64, Parts().Single().CPs.Count);

            // Writing the solver to a chunk and reading it into a fresh component carries the
            // checked menu state across.
            var chunk = new GH_Chunk("c");
            Solver.Write(chunk);
            var copy = new GHRunAnalysis();
            copy.Read(chunk);
            Assert.True(Menu(copy)["No Freezing of Canvas While Solving"].Checked);
        }

        [Fact]
        public void Solver_ReportsWhatStoppedTheRun()
        {
            SurfaceChain(dispZ: false);   // the load along z is held nowhere: Carat++ rejects the input
            Solve();
            Assert.Contains("MyAnalysis.georhino.txt not found!", Errors(Solver));
            Assert.Contains("See Error Output!", Warnings(Solver));
            var report = File.ReadAllLines(Path.Combine(Dir, "out.err"));
            Assert.NotEmpty(report);
            // Output 1 repeats the lines of out.err.
            Assert.Equal(report, Out(Solver, 1));

            Set(Solver, 1, "");   // no path, and the document was never saved
            Solver.ExpireSolution(true);
            Assert.Contains("Safe .gh-file and refresh script to start the simulation!", Errors(Solver));
        }

        [Theory]
        [InlineData(typeof(GHDeformedModel), 1, false)]
        [InlineData(typeof(GHSurfaceColourPlot), 2, false)]
        [InlineData(typeof(GHSurfaceIsolines), 2, false)]
        [InlineData(typeof(GHSurfaceResults), 2, true)]
        [InlineData(typeof(GHSupportForces), 2, true)]
        public void PostProcessing_ReportsALoadCaseThatIsNotInTheResults(Type type, int lcInput, bool error)
        {
            SurfaceChain();
            var c = (GH_Component)Activator.CreateInstance(type);
            Doc.AddObject(c, false);
            Wire(Solver, 0, c, 0);
            // Components with the load case on input 2 also take a result type on input 1; 3 is Z
            // Displacement, and GHSupportForces has no such input.
            if (lcInput == 2 && !(c is GHSupportForces)) Set(c, 1, 3);   // Z Displacement
            Set(c, lcInput, 7);
            Solve();
            // Components marked true report the missing load case as an error; the others report
            // it as a warning.
            Assert.Contains(error ? Errors(c) : Warnings(c), m => m.EndsWith(" LoadCase 7 is not part of the DataBase!"));
        }
    }
}
