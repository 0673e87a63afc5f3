// Stand-in for the NCMB SDK's error type and its callback delegates.
using System;
using System.Collections.Generic;

namespace NCMB {

  public delegate void NCMBCallback(NCMBException error);
  public delegate void NCMBQueryCallback<T>(List<T> objects, NCMBException error);
  public delegate void NCMBCountCallback(int count, NCMBException error);

  public class NCMBException : Exception {
    internal NCMBException(string errorCode, string errorMessage) : base(errorCode + ": " + errorMessage) { }
  }
}
