/*
 * Account kinds: Test is 255, User is 0 and VIP is 1.
 */
namespace PrinoVio.Enumeration
{
  public enum EnumerationUserType
  {
    Test = 255,
    User = 0,
    VIP = 1
  }
}
