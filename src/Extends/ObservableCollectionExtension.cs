/*
 * ObservableCollection with List-style Find and FindAll methods that scan the items in collection
 * order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Zallavo.SemiFramework.DefaultConfig.Extends
{
    /// <summary>
    /// ObservableCollectionExtension<T>类
    /// </summary>
    /// <typeparam name="T">类型T</typeparam>
    public class ObservableCollectionExtension<T> : ObservableCollection<T>
    {
        /// <summary>
        /// 查找指定元素
        /// </summary>
        /// <param name="match">匹配条件</param>
        /// <returns>T元素</returns>
        public T Find(Predicate<T> match)
        {
            // Returns the first item the predicate accepts, or default(T) when none does; for
            // reference types that is null.
            foreach(T obj in this)
                if (match(obj))
                    return obj;
            return default(T);
        }

        /// <summary>
        /// 查找所指定的集合
        /// </summary>
        /// <param name="match">匹配条件</param>
        /// <returns>List<T>节点数据集</returns>
        public List<T> FindAll(Predicate<T> match)
        {
            // Builds a new List, so changing the result does not touch the collection. An empty
            // collection returns an empty list without calling match.
            List<T> list = new List<T>();
            foreach (T obj in this)
                if (match(obj))
                    list.Add(obj);
            return list;
        }
    }
}
