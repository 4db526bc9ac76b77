/*
 * A ContinueDialog with a fixed help title and a message that ends with Program.Version. The base
 * constructor splits it on newlines to size the box, so the two trailing newlines add empty lines
 * to its height.
 */
namespace Arcade
{
    public class HelpDialog:ContinueDialog
    {
        public HelpDialog():base("HELP", "Sky Gamestar was a UK television game provider. It was a service\n"+"in which Sky TV customers could play interactive games, using a\n"+"TV remote as a controller. It was shut down on January 31st, 2015.\n"+"Original version of this game is now lost media.\n\n"+"Remake by ZennoBex\nGame version: "+Program.Version+"\n\n")
        {
            
        }
    }
}
