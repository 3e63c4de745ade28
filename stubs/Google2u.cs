// Stand-in for the Google2u spreadsheet importer's row interface.
namespace Google2u
{
    public interface IGoogle2uRow { }
}
