using PrinoVio.Enumeration;

namespace PrinoVio.Service
{
  /// <summary>
  /// 退登事件委托
  /// </summary>
  /// <param name="OutCode"></param>
  public delegate void LoginOutHandle(EnumerationOutCauses OutCode);
}
