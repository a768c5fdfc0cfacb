/*
 * Declares an empty migrator class with no members or behavior.
 */
namespace belnerix.ectools.migrator.ui {
public class migrator {
}

}
