// Stand-in for the OLE picture type (stdole.IPictureDisp) that a command bar button's Picture
// takes. The add-ins make the picture object themselves (clsImageConverter).
namespace stdole
{
    public interface IPictureDisp
    {
    }
}
