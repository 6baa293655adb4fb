/*
 * Drives the post processor base directly, without the scene pipeline. One test assembles a
 * PostFile from a header, a body, a sub-section, a footer and a child file, then reads the bytes
 * back. The other runs a minimal PostProcessor subclass that writes each point's number, to test
 * the overwrite prompt. Post swaps Console.Out so the prompt text can be asserted, and the
 * overwrite test changes the shared Settings.Default flag and sets it back in finally.
 */
using System;
using System.IO;
using System.Linq;
using Raltevio.ComponentBasedTree;
using Raltevio.Host;
using Raltevio.PathEngine;
using Raltevio.Processor.Common.Default.PostProcessor;
using Raltevio.Processor.MyProcessorPackage;
using Raltevio.Processor.Properties;
using Xunit;

namespace Processor.Tests
{
    /// <summary>How the post processor base writes its files.</summary>
    public class PostFileTests
    {
        /// <summary>
        /// A fresh GUID folder per test means no earlier run's files exist, so the first post never
        /// meets an existing file.
        /// </summary>
        static string NewFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "processor-tests", Guid.NewGuid().ToString("N"))).FullName;

        [Fact]
        public void AFileIsHeaderBodySubSectionsFooterInUtf8WithoutBom()
        {
            var folder = NewFolder();
            // The main file gets text in every slot plus a child file, so the assertions below fix
            // the order in which the slots are written.
            var main = new PostFile { FileName = "MAIN", FileExtension = ".txt" };
            main.FileSection.Header = "HEAD\n";
            main.FileSection.StreamWriter.Write("body é\n");
            var sub = new FileSection { Header = "<", Footer = ">" };
            sub.StreamWriter.Write("sub");
            main.FileSection.SubFileSections.Add(sub);
            main.FileSection.Footer = "END\n";
            var child = new PostFile { FileName = "CHILD", FileExtension = ".txt" };
            child.FileSection.StreamWriter.Write("child");
            main.AddChild(child);

            main.GenerateFiles(folder);

            var bytes = File.ReadAllBytes(Path.Combine(folder, "MAIN.txt"));
            // 0xEF is the first byte of a UTF-8 byte order mark. Its absence, together with the
            // decoded "é" below, shows UTF-8 text without a BOM.
            Assert.NotEqual(0xEF, bytes[0]);
            // The order is header, body, then each sub-section wrapped in its own header and
            // footer, then the footer. The child's text appears only in its own file.
            Assert.Equal("HEAD\nbody é\n<sub>END\n", System.Text.Encoding.UTF8.GetString(bytes));
            Assert.Equal("child", File.ReadAllText(Path.Combine(folder, "CHILD.txt")));
            // A PostFile with no name, or a folder of only whitespace, is rejected with
            // ArgumentException rather than writing anything.
            Assert.Throws<ArgumentException>(() => new PostFile().GenerateFiles(folder));
            Assert.Throws<ArgumentException>(() => main.GenerateFiles(" "));
        }

        /// <summary>Writes one line a point, to drive the base's run.</summary>
        class LinePostProcessor : PostProcessor
        {
            /// <summary>
            /// The current file is named after the program before any point is written, which is
            /// why the Tooling scene's first program lands in P1.txt.
            /// </summary>
            internal override void RunBeforeProgramOutput()
            {
                CurrentPostFile.FileName = ProgramName;
                CurrentPostFile.FileExtension = ".txt";
            }

            /// <summary>
            /// The point itself is ignored and only PointNumberInProgram is written. Every move
            /// kind routes here, so the file gets exactly one line per point whatever the motion
            /// type.
            /// </summary>
            void Line(PathNode point) => CurrentPostFile.FileSection.StreamWriter.WriteLine(PointNumberInProgram);
            internal override void OutputLinearMove(PathNode point, CbtNode operation) => Line(point);
            internal override void OutputCircularMove(PathNode point, CbtNode operation) => Line(point);
            internal override void OutputJointMove(PathNode point, CbtNode operation) => Line(point);
            internal override void OutputJointSpaceMove(PathNode point, CbtNode operation) => Line(point);
        }

        static string Post(Scene scene, string folder)
        {
            // One tree serves as both the operation root and the scene root, and the output goes
            // to the test's own folder.
            var post = new LinePostProcessor { OperationCbtRoot = scene.Root, SceneCbtRoot = scene.Root, RobotFormatter = scene.RobotFormatter, ProcessorPackageBehavior = new MyProcessorPackageBehavior(), ProgramFolderPath = folder };
            var console = Console.Out;
            var writer = new StringWriter();
            // Console output is captured to read the "[window]" prompt text, and the original
            // writer is restored even if Run throws.
            Console.SetOut(writer);
            try { post.Run(scene.Programs[0]); }
            finally { Console.SetOut(console); }
            // Posting must still complete when the overwrite prompt was shown, so the prompt does
            // not abort the run.
            Assert.True(post.IsPostProcessingCompleted);
            return writer.ToString();
        }

        [Fact]
        public void OverwritingAsksOnlyWhenAFileExistsAndTheWarningIsOn()
        {
            var folder = NewFolder();
            var scene = Scene.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scenes", "Tooling.xml"));
            try
            {
                // With the warning on but the folder empty, the first post has nothing to
                // overwrite and must not prompt.
                Settings.Default.DisplayWarningOnFileOverride = true;
                Assert.DoesNotContain("[window]", Post(scene, folder));
                // The Tooling scene's first program has 13 points, numbered 1 to 13.
                Assert.Equal(Enumerable.Range(1, 13).Select(i => i.ToString()), File.ReadAllLines(Path.Combine(folder, "P1.txt")));
                // The second post into the same folder finds P1.txt and prompts.
                Assert.Contains("[window] The destination already has file(s) with the same name(s)", Post(scene, folder));
                Settings.Default.DisplayWarningOnFileOverride = false;
                // With the warning off, the file still exists but no prompt appears.
                Assert.DoesNotContain("[window]", Post(scene, folder));
            }
            finally
            {
                // The setting is global, so it is restored to on for later tests, which run one at
                // a time under the assembly's CollectionBehavior.
                Settings.Default.DisplayWarningOnFileOverride = true;
            }
        }
    }
}
