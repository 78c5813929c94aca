namespace Pexeso.API
{
    /// <summary>
    /// Helpers the dialogs import with "using static Pexeso.API.PexesoLocalAPI".
    /// </summary>
    public static class PexesoLocalAPI
    {
    }
}
