/*
 * Runs the generator on three command-line arguments and prints its code and message.
 */
#:project ../src/CSLoader/CSLoader.csproj
int intResult = new TaltaTix.EJCSGenrator().GenCSOutGoing(args[0], args[1], args[2], out string strResMsg);
Console.WriteLine(intResult + " " + strResMsg);
