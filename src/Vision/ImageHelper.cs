/*
 * Copies managed byte arrays into newly allocated unmanaged memory and returns the pointer, for
 * passing image data to native code. Both methods allocate exactly the array length and copy all
 * of it, and the returned memory belongs to the caller.
 */
using MwFramework.Device.Model;
using System;

namespace Zallavo.SemiFramework.DefaultConfig.Vision
{
    public static class ImageHelper
    {
        public static IntPtr GetImageHandle(CameraData cameraData)
        {
            #region//操作内存指针
            // A null cameraData or BufferData throws NullReferenceException before anything is
            // allocated. The caller must release the returned pointer with Marshal.FreeHGlobal,
            // since nothing here keeps a reference to it.
            int iLen = cameraData.BufferData.Length;
            IntPtr ip = System.Runtime.InteropServices.Marshal.AllocHGlobal(iLen);
            System.Runtime.InteropServices.Marshal.Copy(cameraData.BufferData, 0, ip, iLen);
            return ip;
            #endregion
        }

        /// <summary>
        /// 将byte[]类型转换为IntPtr类型
        /// The bytes are copied into unmanaged memory, which the caller frees with
        /// Marshal.FreeHGlobal.
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static IntPtr BytesToIntptr(byte[] bytes)
        {
            try
            {
                var iptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(bytes.Length);
                System.Runtime.InteropServices.Marshal.Copy(bytes, 0, iptr, bytes.Length);
                return iptr;
            }
            catch (Exception ex)
            {
                // Any failure, such as a null array throwing NullReferenceException at
                // bytes.Length, is rethrown as a plain Exception whose message is the full text of
                // the original. The original exception type is not kept.
                throw new Exception(ex.ToString());
            }
        }
    }
}
