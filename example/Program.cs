using System;
using SoldeVex.PriveBex.Data.Access;
using SoldeVex.PriveBex.Example;

// Reads hook calls from standard input, one a line, runs each as the master-data host does and
// prints its answer. All lines share one session and one token.
IDatabase db = DatabaseFactory.Create();
string token = Guid.NewGuid().ToString();
string line;
while ((line = Console.ReadLine()) != null)
{
    if (line.Trim() == "")
    {
        continue;
    }
    try
    {
        Console.WriteLine(Host.Run(db, line, token));
    }
    catch (Exception ex)
    {
        Console.WriteLine("error: " + (ex.InnerException ?? ex).Message);
    }
}
