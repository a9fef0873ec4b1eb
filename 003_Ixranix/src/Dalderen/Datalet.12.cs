namespace Dalderen
{
    public partial class Datalet
    {
    }
}
