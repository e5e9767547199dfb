/*
 * Ad model types for XML deserialization: task lists, tasks, ad units and advertisements, plus web
 * and open/close argument types. AdUnit exposes integer views of its string settings and parses
 * them each time they are read, so bad text fails on access rather than on load.
 */
using System.Xml.Serialization;
using SeldaLor.Services.Core.Common;

namespace SeldaLor.Models
{
    /// <summary>
    /// XmlRoot sets the element name XmlSerializer expects when this type is the document root.
    /// </summary>
    [XmlRoot("Tasks")]
    public sealed class AdTasks : IAdTasksClass
    {
        public AdTasks()
        {
        }

        [XmlElement("Task")]
        public System.Collections.Generic.List<AdTask> Tasks { get; set; }
    }

    [XmlRoot("Task")]
    public sealed class AdTask : IAdTaskClass
    {
        public AdTask()
        {
        }

        public string AppKey { get; set; }

        public string PfnName { get; set; }
    }
    internal sealed class AdWebArgs : IAdWebArgsClass
    {
        public AdWebArgs()
        {
        }
    }
    internal sealed class AdOpenCloseArgs : IAdOpenCloseArgsClass
    {
        public AdOpenCloseArgs()
        {
        }
    }

    [XmlRoot("AdUnit")]
    public sealed partial class AdUnit : IAdUnitClass
    {
        /// <summary>
        /// Null or empty text yields 0 and "30" yields 30. Non-numeric text such as "abc", or a
        /// value beyond the int range, throws from int.Parse on every read.
        /// </summary>
        public int RefreshTime
        {
            get
            {
                if (!string.IsNullOrEmpty(this.RefreshTimeStr))
                    return int.Parse(this.RefreshTimeStr);
                return 0;
            }
        }
        /// <summary>
        /// An integer rather than a bool, so "1" gives 1 and a missing value gives 0. Other numbers
        /// pass through unchanged.
        /// </summary>
        public int IsCloseBtn
        {
            get
            {
                if (!string.IsNullOrEmpty(this.CloseBtnStr))
                    return int.Parse(this.CloseBtnStr);
                return 0;
            }
        }
        /// <summary>
        /// Follows the same rule as RefreshTime, so a missing value reads as 0.
        /// </summary>
        public int PopupTime
        {
            get
            {
                if (!string.IsNullOrEmpty(this.PopupTimeStr))
                    return int.Parse(this.PopupTimeStr);
                return 0;
            }
        }

        public AdUnit()
        {
        }

        public AdUnitType Type { get; set; }

        [XmlElement("RefreshTime")]
        public string RefreshTimeStr { get; set; }

        [XmlElement("CloseBtn")]
        public string CloseBtnStr { get; set; }

        [XmlElement("PopupTime")]
        public string PopupTimeStr { get; set; }

        [XmlElement("Ad")]
        public System.Collections.Generic.List<Advertisement> Advertisement { get; set; }
    }

    [XmlRoot("Ad")]
    public sealed class Advertisement : IAdvertisementClass
    {
        public Advertisement()
        {
        }

        public string Id { get; set; }

        public string ResourceId { get; set; }

        public AdResourceType ResourceType { get; set; }

        public string Source { get; set; }
    }
}
