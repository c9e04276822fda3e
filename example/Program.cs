using System;
using System.IO;
namespace System.SOLLAVEX.HTML.Example
{
    /// <summary>
    /// Loads the HTML file named on the command line, prints the first form's fields as a
    /// parameter string, then the page's text without hidden parts, comments, scripts and styles.
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- FILE.html");
                return 2;
            }
            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml(File.ReadAllText(args[0]));
            HtmlNode root = doc.DocumentNode;

            HtmlNode form = HtmlParseBase.FindByTag(root, "form");
            if (form != null)
            {
                Console.WriteLine(HtmlParseBase.ConvertParams(HtmlParseBase.GetForm(form)));
            }
            HtmlParseBase.ClearNodeHTML(ref root);
            Console.WriteLine(HtmlParseBase.GetInnerText(root));
            return 0;
        }
    }
}
