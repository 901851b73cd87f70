using System;
using System.Runtime.InteropServices;
using PrinoVio.Enumeration;

namespace PrinoVio
{
  /// <summary>
  /// 组件事件
  /// </summary>
  [Guid("CDAD9BC5-1902-4908-A2FD-A5022AACF69A")]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  public interface IRWXComClassEvent
  {
    /// <summary>
    /// 退登事件。
    /// </summary>
	/// <param name="OutCode">退登原因</param>
	void LoginOut(EnumerationOutCauses OutCode);
  }
}
