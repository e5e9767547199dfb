namespace SeldaLor.Models
{
    internal interface IAdTasksClass
    {
    }
    internal interface IAdTaskClass
    {
    }
    internal interface IAdWebArgsClass
    {
    }
    internal interface IAdOpenCloseArgsClass
    {
    }
    internal interface IAdUnitClass
    {
    }
    internal interface IAdvertisementClass
    {
    }
}
