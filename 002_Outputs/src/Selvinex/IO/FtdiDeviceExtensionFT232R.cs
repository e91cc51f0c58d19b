namespace Selvinex.IO
{
    /// <summary>
    /// Plain container of FT232R settings with no behavior; a default instance has every flag false
    /// and every byte zero.
    /// </summary>
    internal struct FtdiDeviceExtensionFT232R
    {
        public bool UseExternalOscillator;
        public bool HighDriveIO;
        public byte EndpointSize;
        public bool PullDownEnabled;
        public bool SerialNumberEnabled;
        public bool InvertTXD;
        public bool InvertRXD;
        public bool InvertRTS;
        public bool InvertCTS;
        public bool InvertDTR;
        public bool InvertDSR;
        public bool InvertDCD;
        public bool InvertRI;
        public byte CBus0;
        public byte CBus1;
        public byte CBus2;
        public byte CBus3;
        public byte CBus4;
        public bool UseVCP;
    }
}
