/*
 * Declares an empty public model class that holds no state or behavior.
 */
namespace Q_Writer.Model
{
    public class MainDataService
    {
    }
}
