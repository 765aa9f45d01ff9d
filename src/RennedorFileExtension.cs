/*
 * String constants for file name extensions, each including its leading dot.
 */
namespace ClassLib
{
   public class RennedorFileExtension
   {
      public const string O98 = ".O98";
      public const string CSV = ".csv";
      public const string LBI = ".lbi";
      public const string TXT = ".txt";
      public const string GIF = ".gif";
   }
}
