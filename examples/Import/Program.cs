using System;
using System.Data;
using COM.CYVEVEX.DB;
using TrainInfo = CN.RALLANIX.DB.TrainInfo;

/// <summary>
/// Imports a folder of saved pages into the site's database: the stations of each province page
/// (index.htm) and the trains of each train-list page, whose timetables are read from
/// huochedata/checi/ in this program's folder. Then prints the trains from one station to another.
/// Paths are taken from this program's folder. Usage: Import.exe folder from to
/// </summary>
class Program
{
    static void Main(string[] args)
    {
        var import = new WriteTrainData();
        import.dealInfo(args[0]);
        import.cbTrain(args[0]);
        foreach (DataRowView row in new TrainInfo().getDZhanZhanInfo(args[1], args[2]))
        {
            Console.WriteLine("{0} {1} {2} {3}{4} -> {5} {6}{7} {8}km", row["lineid"], row["traintype"], row["carea_name"], row["ccomeriqi"], row["gotime"],
                row["zarea_name"], row["zcomeriqi"], row["cometime"], Convert.ToInt32(row["zprockilo"]) - Convert.ToInt32(row["cprockilo"]));
        }
    }
}
