/*
 * Holds one project's state for the main page: its id, phase name, a packet with each subitem's
 * details, the current subitem and a list of subitems. The constructor creates an empty
 * SubItemList; nothing here links CurSubitem to that list.
 */
using CDCD_JasonSerielData;
using System.Collections.Generic;

namespace EvbeLia
{
    public class ProjectInfoInMainpage
    {
        private string projectid;
        public string Projectid
        {
            get { return projectid; }
            set { projectid = value; }
        }
        public string PhaseName { get; set; }
        private ProjectPacket projectPacket;

        // 这里面保存了该项目各子项的详情
        public ProjectPacket ProjectPacket
        {
            get { return projectPacket; }
            set { projectPacket = value; }
        }

        private ProjectSubitem curSubitem;
        public ProjectSubitem CurSubitem
        {
            get { return curSubitem;}
            set { curSubitem = value; }
        }
        private List<ProjectSubitem> subItemList;
        public List<ProjectSubitem> SubItemList
        {
            get { return subItemList; }
            set { subItemList = value; }
        }

        public ProjectInfoInMainpage()
        {
            // The list starts empty rather than null, so callers can add to it at once.
            SubItemList = new List<ProjectSubitem>();
        }
    }
}
