/*
 * Holds the calibration step list and three edge-pattern and camera settings, and persists them as
 * XML through XmlSerializer. Write serializes the whole instance, including every public field, to
 * the given path. Read deserializes a temporary copy from that path and copies its values into the
 * current instance. The constructor creates the Semi folder under the application base directory
 * if it is missing, and FileName points into that folder. StepConfigManager drives both calls with
 * FileName.
 */
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using System;

namespace Zallavo.SemiFramework.DefaultConfig.Config
{
    public class StepConfig
    {
        #region
        public static readonly string FileName = AppDomain.CurrentDomain.BaseDirectory + "Semi\\" + "StepConfig.xml";
        public List<StepItem> StepItemList = new List<StepItem>();
        public string MotionCaliCameraName = "";
        public bool IsEdgePatternUseBackLight = false;
        public bool IsUseEdgePattern = true;
        #endregion

        /// <summary>
        ///构造函数
        /// </summary>
        public StepConfig()
        {
            if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "Semi"))
                Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "Semi");
        }

        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="filename">文件路径</param>
        public void Read(string filename)
        {
            try
            {
                // When the file is absent nothing happens: no exception is thrown, and this
                // instance keeps whatever values it already has.
                if (File.Exists(filename))
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(GetType());
                    Object obj;
                    using (FileStream fs = new FileStream(filename, FileMode.Open))
                    {
                        obj = xmlSerializer.Deserialize(fs);
                    }
                    StepConfig tmpSCollection = obj as StepConfig;
                    // Values are copied into this instance rather than replacing it, and the list
                    // is cleared first so a repeated Read does not append items twice.
                    StepItemList.Clear();

                    MotionCaliCameraName = tmpSCollection.MotionCaliCameraName;
                    IsEdgePatternUseBackLight = tmpSCollection.IsEdgePatternUseBackLight;
                    IsUseEdgePattern = tmpSCollection.IsUseEdgePattern;
                    foreach (StepItem item in tmpSCollection.StepItemList)
                    {
                        StepItemList.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 存储数据
        /// <param name="filename">文件路径</param>
        /// </summary>
        public void Write(string filename)
        {
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(GetType());
                // FileMode.Create truncates an existing file, so stale XML from a longer earlier
                // save cannot remain at the end.
                using (FileStream fs = new FileStream(filename, FileMode.Create))
                {
                    xmlSerializer.Serialize(fs, this);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
