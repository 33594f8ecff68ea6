namespace LORVETRO.UserBL.Redis
{
    public static class CommonMethod
    {
    }
}
