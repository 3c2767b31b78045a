/*
 * Holds one drawing chosen for import as a bindable row: the original path, an editable new name,
 * the drawing type, and the check result with its error text. The setters of NewName,
 * ImportDrawType, IsOK and ErrInfo raise PropertyChanged with the property name so a bound view
 * refreshes, while OldFullName raises nothing.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace EvbeLia
{
    public class ImportDwgModel : INotifyPropertyChanged
    {
        /// <summary>
        /// 原文件全名
        /// </summary>
        private string oldFullName;
        /// <summary>
        /// 新文件名
        /// </summary>
        private string newName;
        /// <summary>
        /// 图纸种类:普通施工图BasePDF
        /// </summary>
        private ImportDrawType importDrawType = ImportDrawType.General;
        /// <summary>
        /// 检查结果:True:Ok, False:NG, (null):issue
        /// 
        /// </summary>
        private bool? isOK = null;
        /// <summary>
        /// 错误信息
        /// </summary>
        private string errInfo;
        /// <summary>
        /// Rejects a null or empty path; the new name starts as the file-name part, such as a.dwg
        /// for C:\dwg\a.dwg.
        /// </summary>
        public ImportDwgModel(string fullFileName, ImportDrawType drawType)
        {
            if (string.IsNullOrEmpty(fullFileName))
            {
                throw new ArgumentNullException("dwg文件名为空");
            }
            OldFullName = fullFileName;
            this.ImportDrawType = drawType;
            NewName = Path.GetFileName(fullFileName);
        }
        public string OldFullName
        {
            get { return oldFullName; }
            set { oldFullName = value; }
        }
        public string NewName
        {
            get { return newName; }
            set
            {
                newName = value;
                OnChanged("NewName");
            }
        }
        public ImportDrawType ImportDrawType
        {
            get { return importDrawType; }
            set
            {
                importDrawType = value;
                OnChanged("ImportDrawType");
            }
        }

        /// <summary>
        /// Derived from OldFullName by cutting off the file name and keeping the trailing
        /// separator: for C:\dwg\a.dwg the name has 5 of the 12 characters, leaving the first 7,
        /// C:\dwg\.
        /// </summary>
        public string PathName
        {
            get
            {
                int nameLength = Path.GetFileName(OldFullName).Length;
                int pathLength = OldFullName.Length - nameLength;
                return OldFullName.Substring(0, pathLength);
            }
        }

        public bool? IsOK
        {
            get { return isOK; }
            set
            {
                isOK = value;
                OnChanged("IsOK");
            }
        }
        public string ErrInfo
        {
            get { return errInfo; }
            set
            {
                errInfo = value;
                OnChanged("ErrInfo");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The names passed here are plain strings, so renaming a property means updating its
        /// string as well.
        /// </summary>
        private void OnChanged(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        /// <summary>
        /// 批量设置错误信息
        /// </summary>
        public void SetErrInfo(string err)
        {
            // IsOK is set first, so listeners see the NG state before the error text arrives.
            IsOK = false;
            ErrInfo = err;
        }
    }
}
