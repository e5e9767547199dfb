namespace SeldaLor.Services.LogicService
{
    internal static class AccountService
    {
    }
    internal static class AccountSession
    {
    }
}
