/*
 * Names eight database actions: a new entry, editing or deleting geometry, charge or sample, and a
 * database check.
 */
namespace BendLibrary.Enums {
    public enum DBAction {
        NewEntry,
        EditGeometry,
        EditCharge,
        EditSample,
        DeleteGeometry,
        DeleteCharge,
        DeleteSample,
        CheckDataBase,
    }
}
