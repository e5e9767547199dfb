/*
 * Declares five empty internal interfaces; none has members, so implementing one adds only the
 * type itself.
 */
namespace SeldaLor
{
    internal interface IAssetsChangedEventArgsClass
    {
    }
    internal interface IPushDataManagerClass
    {
    }
    internal interface IPushDataManagerStatic
    {
    }
    internal interface ISharingManagerClass
    {
    }
    internal interface ISharingManagerStatic
    {
    }
}
