/*
 * Builds a robot-controller project as a set of XML files: a data file (.dtx) holding frame,
 * point, joint-position and motion-descriptor arrays, a project file (.pjx) listing the program
 * and data files, start.pgx and stop.pgx program files, and setLink.pgx when the cell has external
 * axes. RunBeforeProgramOutput creates the skeleton documents with empty arrays and opens the
 * start code. Each Output*Move call then registers the tool frame, user frame, path point and
 * blend descriptor it needs in the .dtx document and appends one move line to the start code.
 * RunAfterProgramOutput closes that code and wraps it in CDATA, and GenerateFiles writes every
 * document to disk. The lists of used frames and motion parameters are kept in step with the .dtx
 * arrays, so a list index is also the array key that the move lines use.
 */
using Raltevio.ComponentBasedTree;
using Raltevio.Device.Component;
using Raltevio.Device.Path.Types;
using Raltevio.Math.Algebra;
using Raltevio.PathEngine;
using Raltevio.Processor.Staubli.Default.DeviceMenus.MotionSettings;
using Raltevio.Processor.Staubli.Default.DeviceMenus.ProcessorSwitches;
using Raltevio.Rise.ApplicationLayer.Managers;
using Raltevio.Rise.BaseClasses.Operation.Types;
using Raltevio.Rise.BaseClasses.Robot;
using Raltevio.Rise.BaseClasses.Settings;
using Raltevio.Rise.Event;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Raltevio.Processor.Staubli.Default.PostProcessor
{
  /// <summary>
  /// Post processor whose state lives entirely in the properties below. The same instance carries
  /// the documents, counters and lists from RunBeforeProgramOutput through the move output to
  /// GenerateFiles.
  /// </summary>
  internal class PostProcessorStaubli : Common.Default.PostProcessor.PostProcessor
  {
    /// <summary>
    /// Counter for the nTarget arrays, which FormatExternalAxesValues creates for Cartesian moves.
    /// It is reset to 0 in RunBeforeProgramOutput.
    /// </summary>
    internal virtual int CurrentNTarget { get; set; }

    /// <summary>
    /// Counter for the nTargetJoint arrays, which FormatExternalAxesValues creates for joint-space
    /// moves. It is reset to 0 in RunBeforeProgramOutput.
    /// </summary>
    internal virtual int CurrentNTargetJoint { get; set; }

    /// <summary>
    /// Name of the .dtx array that holds user frames. RunBeforeProgramOutput sets it according to
    /// RTCP mode.
    /// </summary>
    internal virtual string PartFrameName { get; set; }

    internal virtual string ToolFrameName { get; set; }

    internal virtual string RoutingPathName { get; set; }

    /// <summary>
    /// XML namespaces used to qualify element names in the generated files. Element lookups such as
    /// Descendants(NameSpaceDtx + "Data") only match when they use the same namespace the element
    /// was created with.
    /// </summary>
    internal virtual XNamespace NameSpaceXsi { get; set; } = "http://www.w3.org/2001/XMLSchema-instance";

    internal virtual XNamespace NameSpaceDtx { get; set; } = "http://www.staubli.com/robotics/VAL3/Data/2";

    internal virtual XNamespace NameSpacePgx { get; set; } = "http://www.staubli.com/robotics/VAL3/Program/2";

    internal virtual XNamespace NameSpacePjx { get; set; } = "http://www.staubli.com/robotics/VAL3/Project/3";

    internal virtual XNamespace NameSpacePgxParameters { get; set; } = "http://www.staubli.com/robotics/VAL3/Param/1";

    /// <summary>
    /// The .dtx document. Every Data array is found by its "name" attribute, and its "size"
    /// attribute is kept equal to its number of Value children.
    /// </summary>
    internal virtual XDocument DtxXDocument { get; set; } = new XDocument();

    internal virtual XDocument PjxXDocument { get; set; } = new XDocument();

    internal virtual XDocument StartXDocument { get; set; } = new XDocument();

    internal virtual XDocument StopXDocument { get; set; } = new XDocument();

    internal virtual XDocument SetLinkXDocument { get; set; } = new XDocument();

    /// <summary>
    /// Body of the start program, built line by line. Move and event lines are appended in call
    /// order between the "begin" and "end" lines.
    /// </summary>
    internal virtual StringBuilder StartXcDataStringBuilder { get; set; } = new StringBuilder();

    /// <summary>
    /// Numbers of the user frames already written to the part-frame array. The position in this
    /// list is the key of that frame's Value in the .dtx array.
    /// </summary>
    internal virtual List<int> ListOfUsedUserFrames { get; set; } = new List<int>();

    /// <summary>
    /// TCP ids of the tool frames already written to the tool-frame array. The position in this
    /// list is the Value key, so FindIndex returning -1 means the tool has not been written yet.
    /// </summary>
    internal virtual List<int> ListOfUsedToolFrames { get; set; } = new List<int>();

    /// <summary>
    /// Distinct parameter sets written to mdLineBlend by line and arc moves. The index of each set
    /// equals its key in that array.
    /// </summary>
    internal virtual List<MovementParameters> UsedCartesianMovementParameters { get; set; } = new List<MovementParameters>();

    /// <summary>
    /// Distinct parameter sets written to mdJointBlend by joint moves. The index of each set equals
    /// its key in that array.
    /// </summary>
    internal virtual List<MovementParameters> UsedJointMovementParameters { get; set; } = new List<MovementParameters>();

    internal override void RunBeforeProgramOutput()
    {
      // The .dtx file is the file reported as the main output, named before the overwrite check.
      CurrentPostFile.FileName = ProgramName;
      CurrentPostFile.FileExtension = ".dtx";

      // In RTCP mode the roles swap: the part-frame array becomes a tool type attached to the
      // flange, and the routing path becomes a tool array, matching the swapped type table below.
      PartFrameName = IsRtcp ? "toolOrigin" : "fUserFrame";
      ToolFrameName = IsRtcp ? "ptTool" : "tTool";
      RoutingPathName = IsRtcp ? "toolRoutingPath" : "ptRoutingPath";

      // Reset so that the nTarget and nTargetJoint array names start from 0 for each program.
      CurrentNTarget = 0;
      CurrentNTargetJoint = 0;

      // Description of .dtx file structure
      XDeclaration dtxXDeclaration = new XDeclaration("1.0", "UTF-8", null);
      // One declaration object is reused for every document that is generated.
      DtxXDocument.Declaration = dtxXDeclaration;

      var dtxXElemDatabase = new XElement(NameSpaceDtx + "Database");
      dtxXElemDatabase.Add(new XAttribute(XNamespace.Xmlns + "xsi", NameSpaceXsi));
      DtxXDocument.Add(dtxXElemDatabase);

      var dtxXElemDatas = new XElement(NameSpaceDtx + "Datas");
      dtxXElemDatabase.Add(dtxXElemDatas);

      // Seven arrays are declared, each starting at size 0. Index k in the name array pairs with
      // index k in whichever type array the current mode selects, so the three arrays must keep
      // the same order and length.
      string[] dtxXElemDatasNameDatas = new string[] { PartFrameName, "mNomSpeed", "mdJointBlend", "mdLineBlend", "jtPoints", RoutingPathName, ToolFrameName };
      string[] dtxXElemDatasTypeDatasRtsx = new string[] { "frame", "mdesc", "mdesc", "mdesc", "jointRx", "pointRx", "tool" };
      string[] dtxXElemDatasTypeDatasRtcp = new string[] { "tool", "mdesc", "mdesc", "mdesc", "jointRx", "tool", "pointRx" };

      for (int k = 0; k < dtxXElemDatasNameDatas.Length; k++)
      {
        var xElemData = new XElement(NameSpaceDtx + "Data");
        xElemData.SetAttributeValue("name", dtxXElemDatasNameDatas[k]);
        // Access is "private" when the processor switch returns 0 and "public" for any other
        // value. The same rule is applied to every Data element and program in this class.
        xElemData.SetAttributeValue("access", StaubliProcessorSwitches.GetAccessAttributeValue(ProgramNode) == 0 ? "private" : "public");
        xElemData.SetAttributeValue(NameSpaceXsi + "type", "array");
        xElemData.SetAttributeValue("type", IsRtcp ? dtxXElemDatasTypeDatasRtcp[k] : dtxXElemDatasTypeDatasRtsx[k]);
        xElemData.SetAttributeValue("size", "0");
        dtxXElemDatas.Add(xElemData);
      }

      // mNomSpeed
      var xElemValue_mNomSpeed = new XElement(NameSpaceDtx + "Value");
      xElemValue_mNomSpeed.SetAttributeValue("key", "0");
      xElemValue_mNomSpeed.SetAttributeValue("accel", "100");
      xElemValue_mNomSpeed.SetAttributeValue("vel", "100");
      xElemValue_mNomSpeed.SetAttributeValue("decel", "100");
      xElemValue_mNomSpeed.SetAttributeValue("tmax", "99999");
      xElemValue_mNomSpeed.SetAttributeValue("rmax", "99999");
      xElemValue_mNomSpeed.SetAttributeValue("blend", "off");
      xElemValue_mNomSpeed.SetAttributeValue("leave", "50");
      xElemValue_mNomSpeed.SetAttributeValue("reach", "50");

      AddXElementWithSizeUpdate(DtxXDocument, NameSpaceDtx + "Data", "name", "mNomSpeed", xElemValue_mNomSpeed);

      // Description of .pjx file structure
      PjxXDocument.Declaration = dtxXDeclaration;

      var pjxXElemProject = new XElement(NameSpacePjx + "Project");
      var pjxXElemParameters = new XElement(NameSpacePjx + "Parameters");
      pjxXElemParameters.SetAttributeValue("version", "s7.3.1");
      pjxXElemParameters.SetAttributeValue("stackSize", "5000");
      pjxXElemParameters.SetAttributeValue("millimeterUnit", "true");
      pjxXElemProject.Add(pjxXElemParameters);

      var pjxXElemPrograms = new XElement(NameSpacePjx + "Programs");
      pjxXElemProject.Add(pjxXElemPrograms);

      // The project lists setLink.pgx only when there are external axes, matching the condition
      // under which that document is built and saved.
      if (ExternalAxesJoints.Any())
      {
        var pjxXElemProgram_SetLink = new XElement(NameSpacePjx + "Program");
        pjxXElemProgram_SetLink.SetAttributeValue("file", "setLink.pgx");
        pjxXElemPrograms.Add(pjxXElemProgram_SetLink);
      }

      var pjxXElemProgram_Start = new XElement(NameSpacePjx + "Program");
      pjxXElemProgram_Start.SetAttributeValue("file", "start.pgx");
      pjxXElemPrograms.Add(pjxXElemProgram_Start);

      var pjxXElemProgram_Stop = new XElement(NameSpacePjx + "Program");
      pjxXElemProgram_Stop.SetAttributeValue("file", "stop.pgx");
      pjxXElemPrograms.Add(pjxXElemProgram_Stop);

      var pjxXElemDatabase = new XElement(NameSpacePjx + "Database");
      pjxXElemProject.Add(pjxXElemDatabase);

      var pjxXElemData = new XElement(NameSpacePjx + "Data");
      // This file name must match the name GenerateFiles uses when saving the .dtx document.
      pjxXElemData.SetAttributeValue("file", ProgramName + ".dtx");
      pjxXElemDatabase.Add(pjxXElemData);


      pjxXElemProject.Add(new XElement(NameSpacePjx + "Libraries"));

      PjxXDocument.Add(pjxXElemProject);

      // Description of start.pgx and stop.pgx file structure
      StartXDocument.Declaration = dtxXDeclaration;

      var xElemPrograms_Start = new XElement(NameSpacePgx + "Programs");
      xElemPrograms_Start.SetAttributeValue(XNamespace.Xmlns + "xsi", NameSpaceXsi);
      StartXDocument.Add(xElemPrograms_Start);

      var xElemProgram_Start = new XElement(NameSpacePgx + "Program");
      xElemProgram_Start.SetAttributeValue("name", "start");
      xElemProgram_Start.SetAttributeValue("access", StaubliProcessorSwitches.GetAccessAttributeValue(ProgramNode) == 0 ? "private" : "public");
      xElemPrograms_Start.Add(xElemProgram_Start);

      // The Code element is left empty here. RunAfterProgramOutput adds the CDATA body once all
      // moves have been appended.
      xElemProgram_Start.Add(new XElement(NameSpacePgx + "Code"));

      // The leading line break matters. RunAfterProgramOutput splits this text into lines and looks
      // for a line exactly equal to "      begin", so changing the indentation or the break stops
      // the RTCP blend lines from being inserted.
      StartXcDataStringBuilder.AppendLine("\r\n      begin");


      StopXDocument.Declaration = dtxXDeclaration;

      var xElemPrograms_Stop = new XElement(NameSpacePgx + "Programs");
      xElemPrograms_Stop.SetAttributeValue(XNamespace.Xmlns + "xsi", NameSpaceXsi);
      StopXDocument.Add(xElemPrograms_Stop);

      var xElemProgram_Stop = new XElement(NameSpacePgx + "Program");
      xElemProgram_Stop.SetAttributeValue("name", "stop");
      xElemProgram_Stop.SetAttributeValue("access", StaubliProcessorSwitches.GetAccessAttributeValue(ProgramNode) == 0 ? "private" : "public");
      xElemPrograms_Stop.Add(xElemProgram_Stop);

      xElemProgram_Stop.Add(new XElement(NameSpacePgx + "Code"));


      // Description of setLink.pgx file structure
      if (ExternalAxesJoints.Any())
      {
        // setLink takes a frame parameter by reference. Its code, added later in
        // RunAfterProgramOutput, links the part frame to that parameter.
        SetLinkXDocument.Declaration = dtxXDeclaration;

        var xElemPrograms_SetLink = new XElement(NameSpacePgx + "Programs");
        xElemPrograms_SetLink.SetAttributeValue(XNamespace.Xmlns + "xsi", NameSpaceXsi);
        SetLinkXDocument.Add(xElemPrograms_SetLink);

        var xElemProgram_SetLink = new XElement(NameSpacePgx + "Program");
        xElemProgram_SetLink.SetAttributeValue("name", "setLink");
        xElemProgram_SetLink.SetAttributeValue("access", StaubliProcessorSwitches.GetAccessAttributeValue(ProgramNode) == 0 ? "private" : "public");
        xElemPrograms_SetLink.Add(xElemProgram_SetLink);

        var xElemParameters_SetLink = new XElement(NameSpacePgxParameters + "Parameters");

        var xElemParameter_x_fCellule = new XElement(NameSpacePgxParameters + "Parameter");
        xElemParameter_x_fCellule.SetAttributeValue("name", "x_fCellule");
        xElemParameter_x_fCellule.SetAttributeValue("type", "frame");
        xElemParameter_x_fCellule.SetAttributeValue(NameSpaceXsi + "type", "element");
        xElemParameter_x_fCellule.SetAttributeValue("use", "reference");
        xElemParameters_SetLink.Add(xElemParameter_x_fCellule);
        xElemProgram_SetLink.Add(xElemParameters_SetLink);
        xElemProgram_SetLink.Add(new XElement(NameSpacePgx + "Code"));
      }
    }

    /// <summary>
    /// Completes the program bodies. This must run after every move has been output and before
    /// GenerateFiles, otherwise the saved Code elements stay empty or the start code lacks the
    /// moves.
    /// </summary>
    internal override void RunAfterProgramOutput()
    {
      // Description of start.pgx file structure
      StartXcDataStringBuilder.AppendLine("      end");

      string stringStartXDocument;
      if (IsRtcp)
      {
        // Splitting accepts both CRLF and LF, because AppendLine uses the platform newline. After
        // the split, one line in the list is exactly "      begin".
        var startXcDataToFormat = StartXcDataStringBuilder.ToString().Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None).ToList();
        int posBeginStartXcData = startXcDataToFormat.IndexOf("      begin");
        if (posBeginStartXcData != -1)
        {
          // The blend lines are appended to the "begin" line itself, one per used descriptor. For
          // example, with two joint sets and one line set it adds mdJointBlend[0], mdJointBlend[1]
          // and mdLineBlend[0]. If "begin" is not found, the text is only rejoined with CRLF.
          startXcDataToFormat[posBeginStartXcData] += "\r\n\r\n      // Set the blending to Cartesian Mode";
          for (int k = 0; k < UsedJointMovementParameters.Count; k++)
          {
            startXcDataToFormat[posBeginStartXcData] += "\r\n" + $"      mdJointBlend[{k}].blend=Cartesian";
          }
          for (int x = 0; x < UsedCartesianMovementParameters.Count; x++)
          {
            startXcDataToFormat[posBeginStartXcData] += "\r\n" + $"      mdLineBlend[{x}].blend=Cartesian";
          }
        }
        stringStartXDocument = string.Join("\r\n", startXcDataToFormat);
      }
      else
      {
        stringStartXDocument = StartXcDataStringBuilder.ToString();
      }
      var startXData = new XCData(stringStartXDocument);
      // The null-conditional chain finds the single Code element created in RunBeforeProgramOutput
      // and puts the whole body inside it as CDATA.
      StartXDocument.Element(NameSpacePgx + "Programs")?.Element(NameSpacePgx + "Program")?.Element(NameSpacePgx + "Code")?.Add(startXData);


      // Description of stop.pgx file structure
      var stopXData = new XCData("\r\n      begin\r\n        resetMotion()\r\n      end\r\n");
      StopXDocument.Element(NameSpacePgx + "Programs")?.Element(NameSpacePgx + "Program")?.Element(NameSpacePgx + "Code")?.Add(stopXData);

      // Description of setLink.pgx file structure
      if (ExternalAxesJoints.Any())
      {
        // The link uses PartFrameName, so in RTCP mode the linked array is toolOrigin instead of
        // fUserFrame.
        string stringSetLinkXDocument = "\r\n      begin\r\n        link(" + PartFrameName + ",x_fCellule)\r\n      end\r\n";
        var setLinkXData = new XCData(stringSetLinkXDocument);
        SetLinkXDocument.Element(NameSpacePgx + "Programs")?.Element(NameSpacePgx + "Program")?.Element(NameSpacePgx + "Code")?.Add(setLinkXData);
      }
    }

    /// <summary>
    /// Saves each document into ProgramFolderPath. The .dtx and .pjx files use ProgramName, and the
    /// three program files use the fixed names the project file refers to.
    /// </summary>
    internal override void GenerateFiles()
    {
      DtxXDocument.Save(Path.Combine(ProgramFolderPath, ProgramName + ".dtx"), SaveOptions.None);
      PjxXDocument.Save(Path.Combine(ProgramFolderPath, ProgramName + ".pjx"), SaveOptions.None);
      StartXDocument.Save(Path.Combine(ProgramFolderPath, "start" + ".pgx"), SaveOptions.None);
      StopXDocument.Save(Path.Combine(ProgramFolderPath, "stop" + ".pgx"), SaveOptions.None);
      if (ExternalAxesJoints.Any())
      {
        SetLinkXDocument.Save(Path.Combine(ProgramFolderPath, "setLink" + ".pgx"), SaveOptions.None);
      }
    }

    internal override void OutputLinearMove(PathNode point, CbtNode operation)
    {
      // Before-point events are appended ahead of the move line and after-point events after it,
      // so their code runs around the move in the start program.
      OutputAllSelectedEvents(point, operation, EventIndex.BeforePoint);

      // Registers the tool frame, user frame, path point and line blend descriptor, and returns
      // their array keys for the move line.
      ProcessDtxCartesian(point, operation, out var pathKey, out var toolKey, out var blendKey);

      // The prefix is "$X" with external axes, otherwise "$" in RTCP mode, otherwise nothing; RTCP
      // also adds a "p" suffix. With external axes, FormatExternalAxesValues writes a new nTarget
      // array and returns its references, which are inserted after the point.
      StartXcDataStringBuilder.AppendLine($"      {(ExternalAxesJoints.Any() ? "$X" : IsRtcp ? "$" : string.Empty)}movel{(IsRtcp ? "p" : string.Empty)}({RoutingPathName}[{pathKey}]{(ExternalAxesJoints.Any() ? FormatExternalAxesValues(point) : string.Empty)},{ToolFrameName}[{toolKey}],mdLineBlend[{blendKey}])");

      OutputAllSelectedEvents(point, operation, EventIndex.AfterPoint);
    }

    internal override void OutputCircularMove(PathNode point, CbtNode operation)
    {
      // Every arc point, middle or end, adds a routing-path entry. Only the middle point writes a
      // move line.
      ProcessDtxCartesian(point, operation, out var pathKey, out var toolKey, out var blendKey);

      if (PointManager.IsArcMiddlePoint(point))
      {
        OutputAllSelectedEvents(point, operation, EventIndex.BeforePoint);
        OutputAllSelectedEvents(point, operation, EventIndex.AfterPoint);

        // The move references the middle point at pathKey and the next key, pathKey + 1, which is
        // the entry the following routing-path point receives. For example, a middle point at key
        // 5 writes [5] and [6]. The external-axis values are read from the next point, and both
        // event groups come before this line.
        StartXcDataStringBuilder.AppendLine($"      {(ExternalAxesJoints.Any() ? "$X" : IsRtcp ? "$" : string.Empty)}movec{(IsRtcp ? "p" : string.Empty)}({RoutingPathName}[{pathKey}],{RoutingPathName}[{++pathKey}]{(ExternalAxesJoints.Any() ? FormatExternalAxesValues(PointManager.NextPoint(point, operation, 1)) : string.Empty)},{ToolFrameName}[{toolKey}],mdLineBlend[{blendKey}])");
      }
      else
      {
        OutputAllSelectedEvents(point, operation, EventIndex.BeforePoint);
        OutputAllSelectedEvents(point, operation, EventIndex.AfterPoint);
      }
    }

    internal override void OutputJointMove(PathNode point, CbtNode operation)
    {
      OutputAllSelectedEvents(point, operation, EventIndex.BeforePoint);

      // Joint moves in Cartesian space use the same registration as line moves.
      // ProcessMovementParameters selects the mdJointBlend array from the point's move type.
      ProcessDtxCartesian(point, operation, out var pathKey, out var toolKey, out var blendKey);
      StartXcDataStringBuilder.AppendLine($"      {(ExternalAxesJoints.Any() ? "$X" : IsRtcp ? "$" : string.Empty)}movej{(IsRtcp ? "p" : string.Empty)}({RoutingPathName}[{pathKey}]{(ExternalAxesJoints.Any() ? FormatExternalAxesValues(point) : string.Empty)},{ToolFrameName}[{toolKey}],mdJointBlend[{blendKey}])");

      OutputAllSelectedEvents(point, operation, EventIndex.AfterPoint);
    }

    internal override void OutputJointSpaceMove(PathNode point, CbtNode operation)
    {
      OutputAllSelectedEvents(point, operation, EventIndex.BeforePoint);

      // Joint-space moves store joint values in jtPoints instead of a routing-path frame. No user
      // frame is registered for them.
      ProcessDtxJoint(point, operation, out var pathKey, out var toolKey, out var blendKey);

      // A robot-move operation is framed by a "move home" comment and followed by waitEndMove(),
      // so the robot finishes that move before any later line runs.
      if (OperationManager.GetOperationType(operation) == OperationType.RobotMove)
      {
        StartXcDataStringBuilder.AppendLine("      \r\n      // move home");
        // The tool array named here is "flange" in RTCP mode and "tTool" otherwise, and toolKey
        // from ProcessDtxJoint is the index into it.
        StartXcDataStringBuilder.AppendLine($"      {(ExternalAxesJoints.Any() ? "$X" : IsRtcp ? "$" : string.Empty)}movej{(IsRtcp ? "p" : string.Empty)}(jtPoints[{pathKey}]{(ExternalAxesJoints.Any() ? FormatExternalAxesValues(point) : string.Empty)},{(IsRtcp ? "flange" : "tTool")}[{toolKey}],mdJointBlend[{blendKey}])");
        StartXcDataStringBuilder.AppendLine("      waitEndMove()\r\n      ");
      }
      else
      {
        StartXcDataStringBuilder.AppendLine($"      {(ExternalAxesJoints.Any() ? "$X" : IsRtcp ? "$" : string.Empty)}movej{(IsRtcp ? "p" : string.Empty)}(jtPoints[{pathKey}]{(ExternalAxesJoints.Any() ? FormatExternalAxesValues(point) : string.Empty)},{(IsRtcp ? "flange" : "tTool")}[{toolKey}],mdJointBlend[{blendKey}])");
      }

      OutputAllSelectedEvents(point, operation, EventIndex.AfterPoint);
    }

    /// <summary>
    /// Appends a Value to the first element whose attribute matches, then raises that element's
    /// "size" by one (for example "0" becomes "1"). This keeps size equal to the Value count that
    /// GetXElementSize relies on.
    /// </summary>
    internal virtual void AddXElementWithSizeUpdate(XDocument document, XName descendantXName, string attribute, string value, XElement elementToAdd)
    {
      XElement xElem = document.Descendants(descendantXName).FirstOrDefault(node => node.Attribute(attribute)?.Value == value);
      xElem?.Add(elementToAdd);
      xElem.Attribute("size").Value = (int.Parse(xElem.Attribute("size")?.Value) + 1).ToString();
    }

    /// <summary>
    /// Counts all descendants of the first matching element. The Values written by this class have
    /// no child elements, so the count equals the number of Values, which is also the next free
    /// key.
    /// </summary>
    internal virtual int GetXElementSize(XDocument document, XName descendantXName, string attribute, string value)
    {
      XElement xElem = document.Descendants(descendantXName).FirstOrDefault(x => x.Attribute(attribute)?.Value == value);

      return xElem.Descendants().Count();
    }

    /// <summary>
    /// Each ...Key out value is the index used in the move line. Both frame keys are looked up
    /// first and are -1 when the frame is new; the Add* methods then write the frame and set the
    /// key to its new index.
    /// </summary>
    internal virtual void ProcessDtxCartesian(PathNode point, CbtNode operationNode, out int pathKey, out int toolKey, out int blendKey)
    {
      // Find/process Tool Frame
      toolKey = ListOfUsedToolFrames.FindIndex(a => a == OperationManager.GetTcpId(operationNode));
      AddToolFrameXElement(operationNode, ref toolKey);

      // Find/process User Frame
      int userFrameKey = ListOfUsedUserFrames.FindIndex(a => a == OperationManager.GetUserFrame(operationNode).Number);
      // The user-frame key has to be resolved before the path point is added, because the point's
      // fatherId refers to PartFrameName[userFrameKey].
      AddUserFrameXElement(operationNode, ref userFrameKey);

      // Process Path point
      AddPathPointFrameXElement(point, operationNode, userFrameKey, out pathKey);

      // Find/process blend
      blendKey = -1;
      ProcessMovementParameters(point, operationNode, ref blendKey);
    }

    /// <summary>
    /// Like ProcessDtxCartesian, but it writes a joint position into jtPoints and registers no user
    /// frame.
    /// </summary>
    internal virtual void ProcessDtxJoint(PathNode currentPoint, CbtNode operationNode, out int pathKey, out int toolKey, out int blendKey)
    {
      // Find/process Tool Frame
      toolKey = ListOfUsedToolFrames.FindIndex(a => a == OperationManager.GetTcpId(operationNode));
      AddToolFrameXElement(operationNode, ref toolKey);

      // Process Path point
      AddJointMovesInJointSpaceXElement(currentPoint, out pathKey);

      // Find/process blend
      blendKey = -1;
      ProcessMovementParameters(currentPoint, operationNode, ref blendKey);
    }

    /// <summary>
    ///   The add joint moves in joint space position X element.
    /// </summary>
    /// <param name="point">
    ///   The point.
    /// </param>
    /// <param name="pathKey">
    ///   The index of the newly added jtPoint starting from 0.
    /// </param>
    internal virtual void AddJointMovesInJointSpaceXElement(PathNode point, out int pathKey)
    {
      // Get new index to be used in Dtx file that will calls the newly added jtPoint variable
      pathKey = GetXElementSize(DtxXDocument, NameSpaceDtx + "Data", "name", "jtPoints");

      // Creation of new Xml Element to add to the dtx file
      var xElemValue_JointSpaceMove = new XElement(NameSpaceDtx + "Value");
      // The new Value's key is the current jtPoints count, so keys run 0, 1, 2 in output order.
      xElemValue_JointSpaceMove.Add(new XAttribute("key", pathKey));
      // Each joint is found by a name containing "J1" through "J6". Single throws unless exactly
      // one robot joint matches.
      xElemValue_JointSpaceMove.Add(new XAttribute("j1", FormatManagerStaubli.Formatted(PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J1")).Name]))));
      xElemValue_JointSpaceMove.Add(new XAttribute("j2", FormatManagerStaubli.Formatted(PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J2")).Name]))));
      xElemValue_JointSpaceMove.Add(new XAttribute("j3", FormatManagerStaubli.Formatted(PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J3")).Name]))));
      xElemValue_JointSpaceMove.Add(new XAttribute("j4", FormatManagerStaubli.Formatted(PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J4")).Name]))));
      xElemValue_JointSpaceMove.Add(new XAttribute("j5", FormatManagerStaubli.Formatted(PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J5")).Name]))));
      xElemValue_JointSpaceMove.Add(new XAttribute("j6", FormatManagerStaubli.Formatted(PointManager.JointValue(point, JointFormat[RobotJoints.Single(j => j.Name.Contains("J6")).Name]))));

      AddXElementWithSizeUpdate(DtxXDocument, NameSpaceDtx + "Data", "name", "jtPoints", xElemValue_JointSpaceMove);
    }

    internal virtual void AddPathPointFrameXElement(PathNode point, CbtNode operationNode, int userFrameKey, out int pathKey)
    {
      // The point is expressed in its operation's user frame, so its coordinates are relative to
      // the part-frame entry named in fatherId.
      var pathPointFrameInUserFrame = PointManager.PathPointFrameInUserFrame(point, operationNode, SceneCbtRoot);
      if (EnableToolFrameExtraRotation)
      {
        // The optional extra rotation is multiplied on the right, the same way it is applied to
        // tool frames in AddToolFrameXElement.
        pathPointFrameInUserFrame.Orientation = pathPointFrameInUserFrame.Orientation * ToolFrameExtraRotation;
      }
      Vector3 rtsxPointPosition = pathPointFrameInUserFrame.Position;
      Vector3 rtsxPointOrientation = FormatManagerStaubli.ToEuler(pathPointFrameInUserFrame.Orientation);

      // The key is the current size of the routing-path array, so a point added to a path holding
      // 3 Values gets key 3.
      pathKey = GetXElementSize(DtxXDocument, NameSpaceDtx + "Data", "name", RoutingPathName);

      var xElemValue_PointFrame = new XElement(NameSpaceDtx + "Value");
      xElemValue_PointFrame.Add(new XAttribute("key", pathKey));
      xElemValue_PointFrame.Add(new XAttribute("x", FormatManagerStaubli.Formatted(rtsxPointPosition.X)));
      xElemValue_PointFrame.Add(new XAttribute("y", FormatManagerStaubli.Formatted(rtsxPointPosition.Y)));
      xElemValue_PointFrame.Add(new XAttribute("z", FormatManagerStaubli.Formatted(rtsxPointPosition.Z)));
      xElemValue_PointFrame.Add(new XAttribute("rx", FormatManagerStaubli.Formatted(rtsxPointOrientation.X)));
      xElemValue_PointFrame.Add(new XAttribute("ry", FormatManagerStaubli.Formatted(rtsxPointOrientation.Y)));
      xElemValue_PointFrame.Add(new XAttribute("rz", FormatManagerStaubli.Formatted(rtsxPointOrientation.Z)));
      // Shoulder, elbow and wrist configuration is written only in non-RTCP mode, using the cached
      // robot configuration rather than a value read from this point.
      if (!IsRtcp)
      {
        xElemValue_PointFrame.Add(new XAttribute("shoulder", FormatManagerStaubli.BaseConfigFormatted(CachedRobotConfig.BaseConfiguration)));
        xElemValue_PointFrame.Add(new XAttribute("elbow", FormatManagerStaubli.ElbowConfigFormatted(CachedRobotConfig.ElbowConfiguration)));
        xElemValue_PointFrame.Add(new XAttribute("wrist", FormatManagerStaubli.WristConfigFormatted(CachedRobotConfig.WristConfiguration)));
      }
      xElemValue_PointFrame.Add(new XAttribute("fatherId", $"{PartFrameName}[{userFrameKey}]"));
      if (IsRtcp)
      {
        xElemValue_PointFrame.Add(new XAttribute("ioLink", "valve1"));
      }

      AddXElementWithSizeUpdate(DtxXDocument, NameSpaceDtx + "Data", "name", RoutingPathName, xElemValue_PointFrame);
    }

    /// <summary>
    /// Acts only when toolKey is -1, meaning this TCP id is not yet in ListOfUsedToolFrames;
    /// otherwise the existing key is kept.
    /// </summary>
    internal virtual void AddToolFrameXElement(CbtNode operationNode, ref int toolKey)
    {
      if (toolKey == -1)
      {
        Matrix4X4 toolFrameValue = OperationManager.GetTcpFrameValue(operationNode);
        if (EnableToolFrameExtraRotation)
        {
          toolFrameValue.Orientation *= ToolFrameExtraRotation;
        }
        Vector3 rtsxTcpPosition = toolFrameValue.Position;
        Vector3 rtsxTcpOrientation = FormatManagerStaubli.ToEuler(toolFrameValue.Orientation);

        // The TCP id is recorded before the Value is written, so the key equals the list index.
        // For example, a third distinct tool gets key 2.
        ListOfUsedToolFrames.Add(OperationManager.GetTcpId(operationNode));
        toolKey = ListOfUsedToolFrames.Count - 1;

        var xElemValue_ToolFrame = new XElement(NameSpaceDtx + "Value");
        xElemValue_ToolFrame.Add(new XAttribute("key", toolKey));
        xElemValue_ToolFrame.Add(new XAttribute("x", FormatManagerStaubli.Formatted(rtsxTcpPosition.X)));
        xElemValue_ToolFrame.Add(new XAttribute("y", FormatManagerStaubli.Formatted(rtsxTcpPosition.Y)));
        xElemValue_ToolFrame.Add(new XAttribute("z", FormatManagerStaubli.Formatted(rtsxTcpPosition.Z)));
        xElemValue_ToolFrame.Add(new XAttribute("rx", FormatManagerStaubli.Formatted(rtsxTcpOrientation.X)));
        xElemValue_ToolFrame.Add(new XAttribute("ry", FormatManagerStaubli.Formatted(rtsxTcpOrientation.Y)));
        xElemValue_ToolFrame.Add(new XAttribute("rz", FormatManagerStaubli.Formatted(rtsxTcpOrientation.Z)));
        // Compared with path points, the configuration and ioLink attributes are swapped between
        // modes, and the parent is world[0] in RTCP mode and flange[0] otherwise.
        if (IsRtcp)
        {
          xElemValue_ToolFrame.Add(new XAttribute("shoulder", FormatManagerStaubli.BaseConfigFormatted(CachedRobotConfig.BaseConfiguration)));
          xElemValue_ToolFrame.Add(new XAttribute("elbow", FormatManagerStaubli.ElbowConfigFormatted(CachedRobotConfig.ElbowConfiguration)));
          xElemValue_ToolFrame.Add(new XAttribute("wrist", FormatManagerStaubli.WristConfigFormatted(CachedRobotConfig.WristConfiguration)));
        }
        xElemValue_ToolFrame.Add(new XAttribute("fatherId", IsRtcp ? "world[0]" : "flange[0]"));
        if (!IsRtcp)
        {
          xElemValue_ToolFrame.Add(new XAttribute("ioLink", "valve1"));
        }

        AddXElementWithSizeUpdate(DtxXDocument, NameSpaceDtx + "Data", "name", ToolFrameName, xElemValue_ToolFrame);
      }
    }

    /// <summary>
    /// Acts only for a user frame number not yet in ListOfUsedUserFrames, and sets userFrameKey to
    /// the new list index.
    /// </summary>
    internal virtual void AddUserFrameXElement(CbtNode operationNode, ref int userFrameKey)
    {
      if (userFrameKey == -1)
      {
        UserFrame userFrame = OperationManager.GetUserFrame(operationNode);
        // The user frame values are taken in the reference frame configured for the setup.
        CbtNode referenceFrameSetupNode = SetupManager.GetConfiguration(SetupNode).UserFrameReferenceNode;
        Matrix4X4 userFrameValue = UserFrameManager.GetInitialValuesInReferenceFrame(userFrame, SceneCbtRoot, OperationCbtRoot, referenceFrameSetupNode);
        Vector3 rtsxUserFramePosition = userFrameValue.Position;
        Vector3 rtsxUserFrameOrientation = FormatManagerStaubli.ToEuler(userFrameValue.Orientation);

        ListOfUsedUserFrames.Add(OperationManager.GetUserFrame(operationNode).Number);
        userFrameKey = ListOfUsedUserFrames.Count - 1;

        var xElemValue_UserFrame = new XElement(NameSpaceDtx + "Value");
        xElemValue_UserFrame.Add(new XAttribute("key", userFrameKey));
        xElemValue_UserFrame.Add(new XAttribute("x", FormatManagerStaubli.Formatted(rtsxUserFramePosition.X)));
        xElemValue_UserFrame.Add(new XAttribute("y", FormatManagerStaubli.Formatted(rtsxUserFramePosition.Y)));
        xElemValue_UserFrame.Add(new XAttribute("z", FormatManagerStaubli.Formatted(rtsxUserFramePosition.Z)));
        xElemValue_UserFrame.Add(new XAttribute("rx", FormatManagerStaubli.Formatted(rtsxUserFrameOrientation.X)));
        xElemValue_UserFrame.Add(new XAttribute("ry", FormatManagerStaubli.Formatted(rtsxUserFrameOrientation.Y)));
        xElemValue_UserFrame.Add(new XAttribute("rz", FormatManagerStaubli.Formatted(rtsxUserFrameOrientation.Z)));
        // The parent is flange[0] in RTCP mode and world[0] otherwise, the reverse of the
        // tool-frame parent.
        xElemValue_UserFrame.Add(new XAttribute("fatherId", IsRtcp ? "flange[0]" : "world[0]"));
        if (IsRtcp)
        {
          xElemValue_UserFrame.Add(new XAttribute("ioLink", "valve1"));
        }

        AddXElementWithSizeUpdate(DtxXDocument, NameSpaceDtx + "Data", "name", PartFrameName, xElemValue_UserFrame);
      }
    }

    /// <summary>
    /// A matched index means an equal parameter set is already stored, so nothing is written.
    /// Otherwise the set goes to mdJointBlend for joint moves, and to mdLineBlend for line and arc
    /// moves.
    /// </summary>
    internal virtual void AddMovementXElement(MovementParameters mvtParameters, MoveType movementType, int matchedIndex)
    {
      if (matchedIndex != -1)
      {
        return;
      }

      // The key comes from the array's current size. This equals the Used list count that
      // ProcessMovementParameters returned as blendKey, as long as the array and the list grow
      // together.
      int xElemDataSize = GetXElementSize(DtxXDocument, NameSpaceDtx + "Data", "name", movementType == MoveType.Joint ? "mdJointBlend" : "mdLineBlend");
      XElement xElemValue = CreateMovementParametersXElement(mvtParameters, xElemDataSize);
      AddXElementWithSizeUpdate(DtxXDocument, NameSpaceDtx + "Data", "name", movementType == MoveType.Joint ? "mdJointBlend" : "mdLineBlend", xElemValue);
      if (movementType == MoveType.Joint)
      {
        UsedJointMovementParameters.Add(mvtParameters);
      }
      else
      {
        UsedCartesianMovementParameters.Add(mvtParameters);
      }
    }

    internal virtual void ProcessMovementParameters(PathNode point, CbtNode operationNode, ref int blendKey)
    {
      // Line and arc moves share UsedCartesianMovementParameters and mdLineBlend, so an arc can
      // reuse a line descriptor whose parameters are equal.
      var moveType = PointManager.MoveType(point);
      switch (moveType)
      {
        case MoveType.Line:
        {
          var testBlend = new MovementParameters
          {
            Acceleration = StaubliMotionSettings.GetLinearMotionJointAcceleration(operationNode),
            Velocity = StaubliMotionSettings.GetLinearMotionMaximumJointSpeed(operationNode),
            Deceleration = StaubliMotionSettings.GetLinearMotionJointDeceleration(operationNode),
            MaximumTranslationalSpeedOfTcp = PointManager.Feedrate(point).LinearFeedrate,
            MaximumRotationalSpeedOfTool = 9999,
            IsJointBlending = StaubliMotionSettings.GetIsLinearMotionBlendingEnabled(operationNode),
            Leave = StaubliMotionSettings.GetLinearMotionLeaveDistance(operationNode),
            Reach = StaubliMotionSettings.GetLinearMotionReachDistance(operationNode)
          };

          int matchedIndex = UsedCartesianMovementParameters.FindIndex(linMovement => AreMovementParametersEqual(linMovement, testBlend));
          // For a new set, the key is the count before it is added. For example, with two stored
          // sets a new one gets key 2 and AddMovementXElement then writes Value key 2.
          blendKey = matchedIndex == -1 ? UsedCartesianMovementParameters.Count : matchedIndex;

          AddMovementXElement(testBlend, moveType, matchedIndex);

          break;
        }

        case MoveType.Arc:
        {
          // Only the arc middle point writes a movec line, so other arc points register no
          // descriptor and leave blendKey at -1.
          if (!PointManager.IsArcMiddlePoint(point))
          {
            return;
          }

          var testBlend = new MovementParameters
          {
            Acceleration = StaubliMotionSettings.GetCircularMotionJointAcceleration(operationNode),
            Velocity = StaubliMotionSettings.GetCircularMotionJointMaximumSpeed(operationNode),
            Deceleration = StaubliMotionSettings.GetCircularMotionJointDeceleration(operationNode),
            MaximumTranslationalSpeedOfTcp = PointManager.Feedrate(point).LinearFeedrate,
            MaximumRotationalSpeedOfTool = 9999,
            IsJointBlending = StaubliMotionSettings.GetIsCircularMotionBlendingEnabled(operationNode),
            Leave = StaubliMotionSettings.GetCircularMotionLeaveDistance(operationNode),
            Reach = StaubliMotionSettings.GetCircularMotionReachDistance(operationNode)
          };

          int matchedIndex = UsedCartesianMovementParameters.FindIndex(circMovement => AreMovementParametersEqual(circMovement, testBlend));
          blendKey = matchedIndex == -1 ? UsedCartesianMovementParameters.Count : matchedIndex;

          AddMovementXElement(testBlend, moveType, matchedIndex);

          break;
        }

        case MoveType.Joint:
        {
          var testBlend = new MovementParameters
          {
            Acceleration = StaubliMotionSettings.GetJointMotionAcceleration(operationNode),
            Velocity = StaubliMotionSettings.GetJointMotionMaximumSpeed(operationNode),
            Deceleration = StaubliMotionSettings.GetJointMotionDeceleration(operationNode),
            MaximumTranslationalSpeedOfTcp = StaubliMotionSettings.GetMaximumTranslationalVelocityOfTcp(operationNode),
            MaximumRotationalSpeedOfTool = StaubliMotionSettings.GetMaximumRotationalVelocityOfTcp(operationNode),
            IsJointBlending = StaubliMotionSettings.GetIsJointMotionBlendingEnabled(operationNode),
            Leave = StaubliMotionSettings.GetJointMotionLeaveDistance(operationNode),
            Reach = StaubliMotionSettings.GetJointMotionReachDistance(operationNode)
          };

          int matchedIndex = UsedJointMovementParameters.FindIndex(jointMovement => AreMovementParametersEqual(jointMovement, testBlend));
          blendKey = matchedIndex == -1 ? UsedJointMovementParameters.Count : matchedIndex;

          AddMovementXElement(testBlend, moveType, matchedIndex);

          break;
        }
      }
    }

    /// <summary>
    /// Builds one motion descriptor Value. Blending is written as "joint" when enabled and "off"
    /// otherwise, and every number is passed through the shared formatter.
    /// </summary>
    internal virtual XElement CreateMovementParametersXElement(MovementParameters blend, int key)
    {
      var xElement = new XElement(NameSpaceDtx + "Value");
      xElement.Add(new XAttribute("key", key));
      xElement.Add(new XAttribute("accel", FormatManagerStaubli.Formatted(blend.Acceleration)));
      xElement.Add(new XAttribute("vel", FormatManagerStaubli.Formatted(blend.Velocity)));
      xElement.Add(new XAttribute("decel", FormatManagerStaubli.Formatted(blend.Deceleration)));
      xElement.Add(new XAttribute("tmax", FormatManagerStaubli.Formatted(blend.MaximumTranslationalSpeedOfTcp)));
      xElement.Add(new XAttribute("rmax", FormatManagerStaubli.Formatted(blend.MaximumRotationalSpeedOfTool)));
      xElement.Add(new XAttribute("blend", blend.IsJointBlending ? "joint" : "off"));
      xElement.Add(new XAttribute("leave", FormatManagerStaubli.Formatted(blend.Leave)));
      xElement.Add(new XAttribute("reach", FormatManagerStaubli.Formatted(blend.Reach)));

      return xElement;
    }

    /// <summary>
    /// The version check runs first, and each failure notifies the user with an error and returns
    /// false.
    /// </summary>
    internal override bool IsProgramInputValid()
    {
      if (!IsVal3VersionSupported())
      {
        NotifyUser("ERROR: The VAL3 version selected is not supported. Posting will be stopped.", true);
        return false;
      }

      if (!IsExternalAxesNameValid())
      {
        NotifyUser("ERROR: The rail/rotary axes names in the cell are not valid. The ID must follow Stäubli convention: R1, R2, E1, E2, E3. Posting will be stopped.", true);
        return false;
      }

      return true;
    }

    /// <summary>
    /// Versions V4, V5, V6, V7 and V9 are rejected, and any other value is accepted.
    /// </summary>
    internal virtual bool IsVal3VersionSupported()
    {
      if (StaubliProcessorSwitches.GetVal3Version(CellSettingsNode) == Val3Version.V4 ||
          StaubliProcessorSwitches.GetVal3Version(CellSettingsNode) == Val3Version.V5 ||
          StaubliProcessorSwitches.GetVal3Version(CellSettingsNode) == Val3Version.V6 ||
          StaubliProcessorSwitches.GetVal3Version(CellSettingsNode) == Val3Version.V7 ||
          StaubliProcessorSwitches.GetVal3Version(CellSettingsNode) == Val3Version.V9)
      {
        return false;
      }
      else
      {
        return true;
      }
    }

    /// <summary>
    /// Every rail and rotary name must be one of the five listed identifiers. A cell without rails
    /// or rotaries passes.
    /// </summary>
    internal virtual bool IsExternalAxesNameValid()
    {
      List<string> externalAxes = new List<string> { "R1", "R2", "E1", "E2", "E3" };

      return (!Rails.Any() || Rails.All(x => externalAxes.Contains(x.Name))) && (!Rotaries.Any() || Rotaries.All(x => externalAxes.Contains(x.Name)));
    }

    /// <summary>
    /// Two parameter sets are equal when the blending flag matches and every numeric field differs
    /// by less than 0.01. For example, velocities of 50 and 50.004 match, while 50 and 50.02 do
    /// not.
    /// </summary>
    internal virtual bool AreMovementParametersEqual(MovementParameters blend1, MovementParameters blend2)
    {
      return blend1.IsJointBlending == blend2.IsJointBlending && System.Math.Abs(blend1.Acceleration - blend2.Acceleration) < 0.01
                                                              && System.Math.Abs(blend1.Deceleration - blend2.Deceleration) < 0.01 && System.Math.Abs(blend1.Leave - blend2.Leave) < 0.01
                                                              && System.Math.Abs(blend1.Reach - blend2.Reach) < 0.01 && System.Math.Abs(blend1.MaximumRotationalSpeedOfTool - blend2.MaximumRotationalSpeedOfTool) < 0.01
                                                              && System.Math.Abs(blend1.MaximumTranslationalSpeedOfTcp - blend2.MaximumTranslationalSpeedOfTcp) < 0.01 && System.Math.Abs(blend1.Velocity - blend2.Velocity) < 0.01;
    }

    /// <summary>
    /// Each call creates a new num array holding this point's rail values followed by its rotary
    /// values, inserts it into the .dtx, and returns references such as ",nTarget0[0],nTarget0[1]"
    /// to append to the move arguments.
    /// </summary>
    internal virtual string FormatExternalAxesValues(PathNode point)
    {
      XElement xElemValue;
      XElement xElemData;

      string externalAxesFormattedStringToAdd = string.Empty;
      int iExternalAxesInDtx = 0;

      // If move type is either linear, circular or joint move in cart space
      if (PointManager.MoveType(point) == MoveType.Line ||
          PointManager.MoveType(point) == MoveType.Arc ||
          (PointManager.MoveType(point) == MoveType.Joint && PointManager.PathSetting(point).MotionType != DeviceMotionType.JointSpace))
      {
        // create a data array from scratch for nTarget
        var xElemDataNTarget = DtxXDocument.Descendants(NameSpaceDtx + "Datas").Descendants().Where(e => e.Attribute("name") != null && e.Attribute("name").Value.StartsWith("nTarget") && !e.Attribute("name").Value.StartsWith("nTargetJoint"));
        if (!xElemDataNTarget.Any())
        {
          xElemDataNTarget = DtxXDocument.Descendants(NameSpaceDtx + "Datas").Descendants().Where(e => e.Attribute("name") != null && e.Attribute("name").Value.StartsWith("nTargetJoint"));
          if (!xElemDataNTarget.Any())
          {
            // With no nTarget or nTargetJoint arrays yet, the first one goes after the tool-frame
            // array.
            xElemDataNTarget = DtxXDocument.Descendants(NameSpaceDtx + "Datas").Descendants().Where(e => e.Attribute("name") != null && e.Attribute("name").Value.StartsWith(ToolFrameName));
          }
        }

        var xElemNTarget = xElemDataNTarget.LastOrDefault();

        // An arc advances the counter before naming. With the counter at 3, the array is named
        // nTarget4 and the counter ends at 5.
        CurrentNTarget = PointManager.MoveType(point) == MoveType.Arc ? CurrentNTarget + 1 : CurrentNTarget;

        // add after this car move a new data element for nTarget
        xElemData = new XElement(NameSpaceDtx + "Data");
        xElemData.SetAttributeValue("name", "nTarget" + CurrentNTarget);
        xElemData.SetAttributeValue("access", StaubliProcessorSwitches.GetAccessAttributeValue(ProgramNode) == 0 ? "private" : "public");
        xElemData.SetAttributeValue(NameSpaceXsi + "type", "array");
        xElemData.SetAttributeValue("type", "num");
        xElemData.SetAttributeValue("size", 0);
        // Inserted as a sibling of the chosen Data element, so the new array stays among the Datas
        // and in creation order.
        xElemNTarget.AddAfterSelf(xElemData);

        CurrentNTarget = CurrentNTarget + 1;
      }

      // If move type is joint move in joint space
      else
      {
        // get last tool frame or nTargetJoint data element
        var xElemDataNTargetJoint = DtxXDocument.Descendants(NameSpaceDtx + "Datas").Descendants().Where(e => e.Attribute("name") != null && e.Attribute("name").Value.StartsWith("nTargetJoint"));
        if (!xElemDataNTargetJoint.Any())
        {
          xElemDataNTargetJoint = DtxXDocument.Descendants(NameSpaceDtx + "Datas").Descendants().Where(e => e.Attribute("name") != null && e.Attribute("name").Value.StartsWith(ToolFrameName));
        }
        var xElemNTargetJoint = xElemDataNTargetJoint.LastOrDefault();

        // add after this car move a new data element for nTarget
        xElemData = new XElement(NameSpaceDtx + "Data");
        xElemData.SetAttributeValue("name", "nTargetJoint" + CurrentNTargetJoint);
        xElemData.SetAttributeValue("access", StaubliProcessorSwitches.GetAccessAttributeValue(ProgramNode) == 0 ? "private" : "public");
        xElemData.SetAttributeValue(NameSpaceXsi + "type", "array");
        xElemData.SetAttributeValue("type", "num");
        xElemData.SetAttributeValue("size", 0);
        xElemNTargetJoint.AddAfterSelf(xElemData);

        CurrentNTargetJoint = CurrentNTargetJoint + 1;
      }

      // Keys start at 0 and keep counting across both loops. Values use the invariant culture with
      // three decimals, for example 12.3456 becomes "12.346".
      foreach (var rail in Rails)
      {
        xElemValue = new XElement(NameSpaceDtx + "Value");
        xElemValue.SetAttributeValue("key", iExternalAxesInDtx);
        // Each rail (E1, E2, E3) and rotary (R1, R2) is read by its own name. Keys continue across
        // both loops, so rotaries come after rails.
        xElemValue.SetAttributeValue("value", FormattableString.Invariant($"{PointManager.JointValue(point, JointFormat[rail.Name]):0.000}"));
        xElemData.Add(xElemValue);
        externalAxesFormattedStringToAdd += $",{xElemData.Attribute("name").Value}[{iExternalAxesInDtx}]";
        iExternalAxesInDtx++;
      }

      foreach (var rotary in Rotaries)
      {
        xElemValue = new XElement(NameSpaceDtx + "Value");
        xElemValue.SetAttributeValue("key", iExternalAxesInDtx);
        xElemValue.SetAttributeValue("value", FormattableString.Invariant($"{PointManager.JointValue(point, JointFormat[rotary.Name]):0.000}"));
        xElemData.Add(xElemValue);
        externalAxesFormattedStringToAdd += $",{xElemData.Attribute("name").Value}[{iExternalAxesInDtx}]";
        iExternalAxesInDtx++;
      }

      // The size is set once, after all axes are added. With two rails and one rotary it becomes
      // 3.
      xElemData.Attribute("size").Value = iExternalAxesInDtx.ToString();

      return externalAxesFormattedStringToAdd;
    }

    /// <summary>
    /// Event code is indented like a move line and appended at the current end of the start code,
    /// so its position depends on when OutputAllSelectedEvents calls it.
    /// </summary>
    internal override void OutputBeforePointEvent(Event beforePointEvent, PathNode point, CbtNode operation)
    {
      StartXcDataStringBuilder.AppendLine("      " + beforePointEvent.ToCode());
    }

    internal override void OutputAfterPointEvent(Event afterPointEvent, PathNode point, CbtNode operation)
    {
      StartXcDataStringBuilder.AppendLine("      " + afterPointEvent.ToCode());
    }
  }
}
