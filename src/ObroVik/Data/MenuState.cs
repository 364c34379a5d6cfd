/*
 * Menu phases; in InRun, closing the recipe window ends the run.
 */
namespace ObroVik.Data
{
    public enum MenuState
    {
        Main,
        MainToGame,
        InRun,
        GameOver
    }
}
