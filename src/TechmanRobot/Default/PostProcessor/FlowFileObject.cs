/*
 * Plain property-only classes that describe the contents of a flow file. FlowObject is the root:
 * it holds the file version, one BaseStart node, a list of BaseObject nodes and several members
 * typed object, which have no fixed shape here. BaseStart and BaseObject share the node fields for
 * name, parent and child links, type, thread and sub-flow name. PathObjectNode and PointObjectNode
 * list motion settings for a path and for a single point. The classes hold no logic, so any checks
 * or defaults on these values are left to the code that fills or reads them.
 */
using System;
using System.Collections.Generic;

namespace Raltevio.Processor.TechmanRobot.Default.PostProcessor
{
    public class FlowObject
    {
        public FlowFile FlowFile { get; set; }
        /// <summary>
        /// Typed object, so whatever value is assigned is kept as it is, with no structure enforced
        /// by this class; the same holds for the other object-typed members below.
        /// </summary>
        public object BaseMathDefine { get; set; }  
        public BaseStart BaseStart { get; set; }
        /// <summary>
        /// Has no initializer, so it is null until a list is assigned.
        /// </summary>
        public List<BaseObject> BaseObjectSingle { get; set; }
        public object BaseObjectMulti { get; set; }  
        public List<object> SubFlowStart { get; set; }  
        public object MultiThreadStart { get; set; }    

    }
    public class FlowFile
    {
        public string Version { get; set; }
    }
    public class BaseStart
    {
        public string Name { get; set; }
        public string ParentNode { get; set; }
        public string ChildNode { get; set; }
        public string ReplaceName { get; set; }
        public string InitValue { get; set; }
        public string NodeType { get; set; }
        public string StickSpeed { get; set; }
        public string Trialed { get; set; }
        public string UpdateFlag { get; set; }
        /// <summary>
        /// The start node's payload has a concrete type, whereas BaseObject.ObjectNode below is
        /// typed object.
        /// </summary>
        public StartObjectNode ObjectNode { get; set; }
        public string SubFlowName { get; set; }
        public string ThreadName { get; set; }
        public object CompileOption { get; set; }
        public string Version { get; set; }
        public bool NonPauseFlag { get; set; }
        public bool NoIOInitial { get; set; }
        public string Tag { get; set; }
        public int Attribute { get; set; }
    }
    
    public class BaseObject
    {
        public string Name { get; set; }
        public int NodeID { get; set; }
        public string ParentNode { get; set; }
        public string ChildNode { get; set; }
        public string ReplaceName { get; set; }
        public List<int> HMIFlowPoint { get; set; }
        public string NodeType { get; set; }
        public string NodeIcon { get; set; }
        public object GroupName { get; set; }
        public string ThreadName { get; set; }
        public string SubFlowName { get; set; }
        public string InitValue { get; set; }
        public string UpdateFlag { get; set; }
        public object ObjectNode { get; set; }
        public int Attribute { get; set; }
    }
    /// <summary>
    /// Motion settings for a path. Some speed- and blend-related values are strings while others
    /// are int, so each must be parsed or formatted according to its own declared type.
    /// </summary>
    public class PathObjectNode
    {
        public string FileName { get; set; }
        public string PathSpeed { get; set; }
        public string InitialPointMotion { get; set; }
        public string InitialPointBlend { get; set; }
        public int InitialPointBlendValue { get; set; }
        public int PSPercentage { get; set; }
        public int PSTTTS { get; set; }
        public string PSTTTSOF { get; set; }
        public string LineABS { get; set; }
        public int LSPercentage { get; set; }
        public int LSAVelocity { get; set; }
        public int LSTTTS { get; set; }
        public int PLSAVelocity { get; set; }
        public int PLSTTTS { get; set; }
        public string BaseName { get; set; }
        public string TCPName { get; set; } 
        public double LoadValue { get; set; }
        public bool IsKeepPose { get; set; }
        public bool DisablePrecisePositioning { get; set; } 
        
        
    }
    /// <summary>
    /// Motion settings for a single point. They mirror most of PathObjectNode but carry blend and
    /// way-point fields in place of the initial-point and PLS ones.
    /// </summary>
    public class PointObjectNode
    {
        public string Speed { get; set; }
        public string MotionCMD { get; set; }
        public string Blend { get; set; }
        public int BlendValue { get; set; }
        public int PSPercentage { get; set; }
        public int PSTTTS { get; set; }
        public string PSTTTSOF { get; set; }
        public string LineABS { get; set; } 
        public int LSPercentage { get; set; }
        public int LSAVelocity { get; set; }
        public int LSTTTS { get; set; }        
        public string BaseName { get; set; }
        public string TCPName { get; set; }
        public double LoadValue { get; set; }
        public int WayPointHP { get; set; }
        public int WayPointSpeed { get; set; }
        public bool IsKeepPose { get; set; }
        public bool DisablePrecisePositioning { get; set; }
    }
}
