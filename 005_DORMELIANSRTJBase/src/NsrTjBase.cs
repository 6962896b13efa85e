/*
 * Abstract base for per-taxpayer, per-period checks: subclasses supply collection with an out
 * error string, a per-check detail Hashtable and a list of ErrorMX results.
 */
using System.Collections;
using System.Collections.Generic;

namespace DORMELIA.NSRTJ.Base
{
    public abstract class NsrTjBase
    {
        protected string eTaxPath = "";

        public NsrTjBase()
        {
        }

        public abstract void SJCJ(string nsrsbm, string nsrmc, string ssny, out string error);

        public abstract Hashtable getJCMX(string jcdm, string nsrsbm, string ssny);

        public abstract IList<ErrorMX> vaildate(string ssny, string jcdm, string nsrsbm);
    }
}
