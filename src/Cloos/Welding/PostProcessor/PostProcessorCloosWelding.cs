/*
 * Extends the CLOOS post-processor with welding output. At post start it appends an optional
 * shared welding list and a fixed sensing procedure to their outputs. While points are written,
 * arc-on and arc-off events switch the dummy welding-list flags, and welding operations with
 * filler seams turn off sequential move grouping. After the base run, ProcessCloosMultipass reads
 * back the main program file and its first child file. It repeats every PASS ON to PASS OFF block
 * after its PASS OFF once per filler pass with renumbered positions, and copies the matching point
 * entries into the child file under the reference numbers.
 */
namespace Raltevio.Processor.Cloos.Welding.PostProcessor
{
    using Raltevio.ComponentBasedTree;
    using Raltevio.Processor.Cloos.Default.PostProcessor;
    using Raltevio.Processor.Cloos.Welding.AuxiliaryMenus.CloosWelding;
    using Raltevio.Processor.Cloos.Welding.Processes.Events;
    using Raltevio.Processor.Common.Default.PostProcessor;
    using Raltevio.Rise;
    using Raltevio.Rise.ApplicationLayer.Managers;
    using Raltevio.Rise.BaseClasses.Application.Types;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    internal class PostProcessorCloosWelding : PostProcessorCloos
    {
        /// <summary>
        /// Base start-up comes first; then the welding list goes to WeldingList and the sensing
        /// procedure to SensingProcedure, once per call.
        /// </summary>
        internal override void StartPostFiles(PostFile postFile)
        {
            base.StartPostFiles(postFile);
            ReadExternalWeldingList();
            SensingProcedure.WriteLine(FormatSensingProcedure());
        }

        internal override void RunBeforeOperationOutput(CbtNode operation)
        {
            base.RunBeforeOperationOutput(operation);

            // Set GroupSequentialMoves to false if this program has CLOOS Multi-Pass welding operations so CPRRM can split around program elements
            bool isCloosWelding = OperationManager.GetApplicationType(operation) == ApplicationType.Welding;
            // Non-welding operations leave GroupSequentialMoves as it is here; for welding, a
            // filler seam count of 0 or less keeps grouping on and any positive count turns it
            // off.
            if (isCloosWelding)
            {
                int passes = CloosWeldingAuxiliaryMenu.GetNumberOfFillerSeams(operation, true);
                GroupSequentialMoves = passes <= 0;
            }
        }

        internal override void OutputBeforePointEvent(Rise.Event.Event beforePointEvent, PathEngine.PathNode point, CbtNode operation)
        {
            base.OutputBeforePointEvent(beforePointEvent, point, operation);

            // ArcOn stops dummy welding-list output while the arc is on; ArcOff allows it again
            // and sets the force flag as well.
            if (beforePointEvent is ArcOn)
            {
                AllowDummyWeldingListOutput = false;
            }
            else if (beforePointEvent is ArcOff)
            {
                AllowDummyWeldingListOutput = true;
                ForceDummyWeldingListOutput = true;
            }
        }

        /// <summary>
        /// Same switching as OutputBeforePointEvent, so an arc event has the same effect whether it
        /// sits before or after the point.
        /// </summary>
        internal override void OutputAfterPointEvent(Rise.Event.Event afterPointEvent, PathEngine.PathNode point, CbtNode operation)
        {
            base.OutputAfterPointEvent(afterPointEvent, point, operation);

            if (afterPointEvent is ArcOn)
            {
                AllowDummyWeldingListOutput = false;
            }
            else if (afterPointEvent is ArcOff)
            {
                AllowDummyWeldingListOutput = true;
                ForceDummyWeldingListOutput = true;
            }
        }

        internal override void Run(CbtNode programNode)
        {
            base.Run(programNode);

            // Runs only once the whole base run has finished, so it rewrites the program files as
            // they stand at that point.
            ProcessCloosMultipass();
        }

        internal virtual void ReadExternalWeldingList()
        {
            // The file sits under SharedDir, then CatalogueDirName, then the 'Cloos Welding List'
            // folder; if it is missing nothing is written, not even the blank line.
            string filePath = Path.Combine(SharedFilesSettings.Default.SharedDir, SharedFilesSettings.Default.CatalogueDirName, "Cloos Welding List", "CLOOS Welding List.txt");

            if (File.Exists(filePath))
            {
                // A blank line separates the copied list from what WeldingList already holds;
                // every file line is then copied unchanged.
                WeldingList.WriteLine(string.Empty);

                List<string> weldingListLines = File.ReadAllLines(filePath).ToList();
                foreach (string line in weldingListLines)
                {
                    WeldingList.WriteLine(line);
                }
            }
        }

        internal virtual string FormatSensingProcedure()
        {
            // Fixed text for a procedure named SENS, led by a blank line and joined with CRLF; the
            // last line, ENDP, has no line break, and nothing in it depends on the program.
            return
                "\r\n" +
                "PROC SENS\r\n" +
                "SET (1)\r\n" +
                "$ (99)\r\n" +
                "GP (STP)\r\n" +
                "SET (1)\r\n" +
                "WAITM (100)\r\n" +
                "L002: IF IN(1) THEN JUMP L002\r\n" +
                "WHEN IN (1) DURING GC (STP+2) THEN JUMP L001\r\n" +
                "RESET (1)\r\n" +
                "PAUSE\r\n" +
                "L001:\r\n" +
                "RESET (1)\r\n" +
                "DECHANGE\r\n" +
                "CHANGE (STP+1)\r\n" +
                "GP (STP)\r\n" +
                "STORPOS (STP+1000,100,1,0)\r\n" +
                "ENDP";
        }

        internal virtual void ProcessCloosMultipass()
        {
            // Nothing happens unless IsProgramInputValid passes and both files exist; the second
            // file is the first child of CurrentPostFile, so that post file needs at least one
            // child. Edits are made in memory and each file is overwritten once at the end, main
            // file first; the error return leaves both files unchanged.
            if (IsProgramInputValid())
            {
                string usrPath = Path.Combine(ProgramFolderPath, CurrentPostFile.FileName + CurrentPostFile.FileExtension);
                string alphaPath = Path.Combine(ProgramFolderPath, CurrentPostFile.Children[0].FileName + CurrentPostFile.Children[0].FileExtension);

                if (File.Exists(usrPath) && File.Exists(alphaPath))
                {
                    // Process USR file first
                    List<string> usrLines = File.ReadAllLines(usrPath).ToList();
                    // Holds the lines of the latest PASS ON block only, since it is cleared at
                    // each PASS ON.
                    List<string> passOnCommands = new List<string>();
                    // Filled in step with alphaStartingPoints, one entry per generated filler
                    // pass, for the child-file step.
                    List<int> alphaReferencePoints = new List<int>();
                    List<int> alphaStartingPoints = new List<int>();

                    // These values persist across loop iterations, so a PASS OFF uses the numbers
                    // from the latest PASS ON; before any PASS ON the filler count is 0 and a PASS
                    // OFF adds nothing.
                    int referenceFileWPIntNum = 0;
                    int numberOfFillerPasses = 0;
                    int newScriptIntNum = 0;
                    int newWeldPositionIntNum = 0;

                    for (int i = 0; i < usrLines.Count; i++)
                    {
                        // Look for start of weld pass
                        if (usrLines[i].Contains("PASS ON"))
                        {
                            // Does the Reference Pass have root commands?
                            bool hasRootingProcess = false;

                            // Is this a mix of single and multi-pass?
                            bool isMixedWeldPass = false;

                            // Extract info from 'PASS ON' command
                            passOnCommands.Clear();
                            // The text has the form PassOn.ToCode writes: '! PASS ON: 2/10/50'
                            // gives 2 filler passes, reference number 10 and new positions from
                            // 50; a part that fails to parse becomes 0.
                            string passOnString = usrLines[i].Replace("! PASS ON: ", string.Empty);
                            string[] passOnParts = passOnString.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
                            int.TryParse(passOnParts[0], out int numOfFillerPasses);
                            numberOfFillerPasses = numOfFillerPasses;
                            int.TryParse(passOnParts[1], out int referenceWPInt);
                            referenceFileWPIntNum = referenceWPInt;
                            int.TryParse(passOnParts[2], out int newWeldPosInt);
                            newWeldPositionIntNum = newWeldPosInt;

                            // Look at following lines for 'GC' statements and capture the left and right points
                            for (int j = i + 1; j < usrLines.Count; j++)
                            {
                                // Scanning stops at the first PASS OFF; i is not advanced, so the
                                // outer loop still visits these lines and keeps them as they are.
                                if (!usrLines[j].Contains("PASS OFF"))
                                {
                                    // This is a good command, we will modify this command and write it above the PASS OFF command
                                    passOnCommands.Add(usrLines[j]);

                                    // The first GC or ARC line sets the starting point looked up
                                    // later in the child file. After that, a GP line marks the
                                    // block as mixed, and the next GC or ARC line aborts with an
                                    // error.
                                    if (usrLines[j].Contains("GC (") || usrLines[j].Contains("ARC ("))
                                    {
                                        // Only care about the first GC/ARC statement
                                        if (!hasRootingProcess)
                                        {
                                            // A "GC (n)" line gives n. An "ARC (a,b,c)" line gives
                                            // its first point a.
                                            string startText = usrLines[j].Contains("ARC (")
                                                ? usrLines[j].Substring(usrLines[j].IndexOf("ARC (") + 5).Split(',')[0]
                                                : usrLines[j].Replace("GC (", string.Empty).Replace(")", string.Empty);
                                            // 'GC (7)' and 'ARC (7,8,9)' both give 7.
                                            int.TryParse(startText, out int gcInt);
                                            newScriptIntNum = gcInt;
                                            hasRootingProcess = true;
                                        }

                                        if (isMixedWeldPass)
                                        {
                                            NotifyUser("Error: CLOOS multi-layer only supports one welding pass per operation", false, true);
                                            return;
                                        }
                                    }
                                    else if (usrLines[j].Contains("GP ("))
                                    {
                                        if (hasRootingProcess)
                                        {
                                            isMixedWeldPass = true;
                                        }
                                    }
                                }
                                else
                                {
                                    // End of PASS ON 
                                    break;
                                }
                            }
                        }

                        // Filler passes are appended to this same list element with embedded CRLF,
                        // so they follow the PASS OFF line when written. With the example header
                        // and a block of 'ROOTON(1)', 'GC (7)', 'GC (8)', pass 1 adds
                        // 'FILL(1,1,10,50)', 'GC (50)', 'GC (51)'. Pass 2 adds 'FILL(1,2,11,52)',
                        // 'GC (52)', 'GC (53)'.
                        if (usrLines[i].Contains("PASS OFF"))
                        {
                            // Loop through the number of passes we need
                            for (int x = 1; x <= numberOfFillerPasses; x++)
                            {
                                // Add go to alpha
                                usrLines[i] += "\r\n" + $"FILL(1,{x},{referenceFileWPIntNum},{newWeldPositionIntNum})";
                                alphaReferencePoints.Add(referenceFileWPIntNum);
                                alphaStartingPoints.Add(newScriptIntNum);

                                // Add all commands in between pass on and pass off
                                for (int w = 0; w < passOnCommands.Count; w++)
                                {
                                    // If this is a 'GC' statement, modify it to unique integer value
                                    if (passOnCommands[w].Contains("GC ("))
                                    {
                                        usrLines[i] += "\r\n" + $"GC ({newWeldPositionIntNum})";
                                        newWeldPositionIntNum++;
                                    }
                                    else if (passOnCommands[w].Contains("ARC ("))
                                    {
                                        // Renumber the ARC command
                                        usrLines[i] += "\r\n" + $"ARC ({newWeldPositionIntNum - 1},{newWeldPositionIntNum},{newWeldPositionIntNum + 1})";
                                        // An ARC is written as (n-1,n,n+1) and the counter moves
                                        // two ahead: at 50 it writes 'ARC (49,50,51)' and
                                        // continues at 52.
                                        newWeldPositionIntNum += 2;
                                    }
                                    else if (passOnCommands[w].Contains("ROOTON") || passOnCommands[w].Contains("ROOTOFF"))
                                    {
                                        // Root commands are not repeated in filler passes
                                        continue;
                                    }
                                    else
                                    {
                                        usrLines[i] += "\r\n" + passOnCommands[w];
                                    }
                                }
                                // Each filler pass takes the next reference number, while position
                                // numbers keep counting up across passes.
                                referenceFileWPIntNum++;
                            }
                        }
                    }

                    // Overwrite USR file
                    File.WriteAllLines(usrPath, usrLines);

                    // Process ALPHA file 
                    List<string> alphaLines = File.ReadAllLines(alphaPath).ToList();
                    // Collects the new child-file lines for all passes in pass order, each ending
                    // in CRLF.
                    string alphaNewLines = string.Empty;

                    for (int i = 0; i < alphaReferencePoints.Count; i++)
                    {
                        for (int j = 0; j < alphaLines.Count; j++)
                        {
                            // Points are matched by text, zero-padded to five digits: start 7
                            // looks for '00007,00100,00000,00001'. Each match copies the line
                            // before it unchanged, plus the matching line with 00007 swapped for
                            // the pass's reference number, here 00010.
                            if (alphaLines[j].Contains(string.Format("{0:00000},00100,00000,00001", alphaStartingPoints[i])))
                            {
                                alphaNewLines += alphaLines[j - 1] + "\r\n" + alphaLines[j].Replace(string.Format("{0:00000},00100,00000,00001", alphaStartingPoints[i]), string.Format("{0:00000},00100,00000,00001", alphaReferencePoints[i])) + "\r\n";
                            }
                        }
                    }

                    // Insert the new points before the 09000 position entry
                    for (int i = 0; i < alphaLines.Count; i++)
                    {
                        // The block is prefixed to the line before each matching entry, so it
                        // lands ahead of that two-line pair; if several entries match, it is
                        // inserted before each one, and if none match, it is not written.
                        if (alphaLines[i].Contains("09000,00100,00000,00001"))
                        {
                            alphaLines[i - 1] = alphaNewLines + alphaLines[i - 1];
                        }
                    }

                    File.WriteAllLines(alphaPath, alphaLines);
                }
            }
        }
    }
}
