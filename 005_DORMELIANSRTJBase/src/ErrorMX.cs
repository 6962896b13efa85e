/*
 * Holds one validation error as eight independent string properties, each null until set, with no
 * checks or behaviour of its own.
 */
namespace DORMELIA.NSRTJ.Base
{
    public class ErrorMX
    {
        public string Jcxdm { get; set; }
        public string JcxMc { get; set; }
        public string JcxVal { get; set; }
        public string BbDm { get; set; }
        public string BbLx { get; set; }
        public string BbMc { get; set; }
        public string ErrMsg { get; set; }
        public string CwYy { get; set; }
    }
}
