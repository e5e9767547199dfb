namespace SeldaLor.Services.Core.Common
{
    internal interface IAsyncProcessResultClass
    {
    }
}
