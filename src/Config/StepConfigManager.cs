/*
 * Keeps one process-wide StepConfig behind a lazily created singleton and prepares it from the XML
 * file. On first run, InitialConfig seeds one step per WaferCaliStep.StepStringList entry and
 * writes the file. It then always reloads the file and renumbers the display names of the enabled
 * steps. GetStepItem looks steps up by name in that loaded list.
 */
using System.Collections.Generic;

namespace Zallavo.SemiFramework.DefaultConfig.Config
{
    public class StepConfigManager
    {
        #region  平台配置项的单例模式构造
        private StepConfig _stepConfig = new StepConfig();
        /// <summary>
        /// volatile, together with the second null check inside the lock, lets concurrent first
        /// callers of Instance create only one manager, while later reads skip the lock.
        /// </summary>
        private static volatile StepConfigManager instance = null;
        private static readonly object obj = new object();
        public StepConfigManager()
        {
        }

        public static StepConfigManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (obj)
                    {
                        if (instance == null)
                        {
                            instance = new StepConfigManager();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion

        #region 属性


        public StepConfig StepConfigItem
        {
            get { return _stepConfig; }
        }


        #endregion

        /// <summary>
        /// 新建文件或者读取
        /// </summary>
        public void InitialConfig()
        {
            // A new object is made on each call, so a StepConfig reference fetched from
            // StepConfigItem before this call keeps pointing at the old one.
            _stepConfig = new StepConfig();
            if (!System.IO.File.Exists(StepConfig.FileName))
            {
                for (int i = 0; i < WaferCaliStep.StepStringList.Length; i++)
                {
                    StepItem item = new StepItem();
                    item.Name = WaferCaliStep.StepStringList[i];
                    item.ShowName = string.Format("{0}.{1}", i + 1, WaferCaliStep.StepStringList[i]);
                    _stepConfig.StepItemList.Add(item);
                }

                _stepConfig.Write(StepConfig.FileName);
            }

            _stepConfig.Read(StepConfig.FileName);

            List<int> iCheckList = new List<int>();

            if (_stepConfig.StepItemList != null)
            {
                for (int i = 0; i < _stepConfig.StepItemList.Count; i++)
                {
                    if (_stepConfig.StepItemList[i].IsDo)
                    {
                        iCheckList.Add(i);
                    }
                }

                // Only enabled steps are renumbered, and consecutively. For A (enabled), B
                // (disabled), C (enabled) the names become 1.A and 2.C, while B keeps the ShowName
                // read from the file. The new names live only in memory until Write is called.
                for (int i = 0; i < iCheckList.Count; i++)
                {
                    _stepConfig.StepItemList[iCheckList[i]].ShowName = string.Format("{0}.{1}", i + 1, _stepConfig.StepItemList[iCheckList[i]].Name);
                }
            }
        }

        /// <summary>
        /// 获取指定的步骤项
        /// </summary>
        /// <param name="stepName">步骤名称</param>
        public StepItem GetStepItem(string stepName)
        {
            // Linear search with exact, case-sensitive string equality; the first match wins, and
            // null is returned when no Name matches.
            for (int i = 0; i < _stepConfig.StepItemList.Count; i++)
            {
                if (_stepConfig.StepItemList[i].Name == stepName)
                {
                    return _stepConfig.StepItemList[i];
                }
            }
            return null;
        }
    }
}
