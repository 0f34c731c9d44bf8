/*
 * Drives each falling piece and the shared 10 by 18 board, whose grid, score, level and line count
 * are static. Each frame the piece tries moves from keyboard input and undoes any move that
 * limites rejects. When a drop fails, the piece stops itself, asks GenerarTetratominos for the
 * next piece, stores its blocks in the grid and clears full rows. Cleared rows raise the level,
 * which shortens the fall interval.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LogicaTetrominos : MonoBehaviour
{
    public static int alto = 18;
    public static int ancho = 10;

    /// <summary>
    /// Static so every piece shares them; a scene reload does not reset them, so AñadirAlGrid
    /// zeroes them by hand.
    /// </summary>
    public static int Puntaje = 0;
    public static int NivelDificultad = 0;
    public static int Lineas = 0;

    [SerializeField]
    private Vector3 puntoRotacion;

    /// <summary>
    /// Time.time of the last one-row drop; it starts at zero, so a piece spawned later in play
    /// drops on its first frame.
    /// </summary>
    private float tiempoAnterior;
    public float tiempoCaida = 0.8f;

    /// <summary>
    /// Holds the landed block in each cell, indexed [x, y] with y = 0 at the bottom; null means the
    /// cell is free.
    /// </summary>
    private static Transform[,] grid = new Transform[ancho, alto];

    // Update is called once per frame
    private void Update()
    {
        MoveLeft();
        MoveRight();
        Rotar();
        AumentarVelocidadCaida();

        // Both run every frame; repeated calls with an unchanged line total set the same level and
        // interval.
        AumentarNivelDificultad();
        AumentarDificultad();
    }

    private void MoveLeft()
    {
        if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A))
        {
            // Moves first, then undoes the move if any block leaves the grid or overlaps a landed
            // block.
            transform.position += new Vector3(-1, 0, 0);
            if (!limites())
            {
                transform.position += new Vector3(1, 0, 0);
            }
        }
    }

    private void MoveRight()
    {
        if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D))
        {
            transform.position += new Vector3(1, 0, 0);
            if (!limites())
            {
                transform.position += new Vector3(-1, 0, 0);
            }
        }
    }

    private void Rotar()
    {
        if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
        {
            // Turns 90 degrees clockwise about the pivot; the +90 turn below undoes it when the
            // new cells are not free.
            transform.RotateAround(transform.TransformPoint(puntoRotacion), new Vector3(0, 0, 1), -90);
            if (!limites())
            {
                transform.RotateAround(transform.TransformPoint(puntoRotacion), new Vector3(0, 0, 1), 90);
            }
        }
    }

    private void AumentarVelocidadCaida()
    {
        float velocidadCaida = tiempoCaida;
        if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
        {
            // Holding down cuts the interval to a twentieth, so 0.8 s becomes 0.04 s per row.
            velocidadCaida = tiempoCaida / 20;
        }
        if (Time.time - tiempoAnterior > velocidadCaida)
        {
            transform.position += new Vector3(0, -1, 0);
            // A failed drop means the piece has landed: it steps back up, disables this script so
            // the landed piece ignores input, spawns the next piece, then records its cells and
            // clears rows.
            if (!limites())
            {
                transform.position += new Vector3(0, 1, 0);
                enabled = false;
                GenerarTetratominos.Instance.NuevoTetratomino();
                AñadirAlGrid();
                RevisarLineas();
            }
            tiempoAnterior = Time.time;
        }
    }

    private void AñadirAlGrid()
    {
        foreach (Transform hijo in transform)
        {
            // Rounding removes float drift left by rotation, so each block maps to an exact cell.
            int x = Mathf.RoundToInt(hijo.transform.position.x);
            int y = Mathf.RoundToInt(hijo.transform.position.y);

            grid[x, y] = hijo;

            // A block landing in the top row (17) ends the game: shared state is reset and the
            // scene reloaded.
            if (y >= 17)
            {
                Puntaje = 0;
                Lineas = 0;
                tiempoCaida = 0.8f;
                NivelDificultad = 0;
                grid = new Transform[ancho, alto];
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            }
        }
    }

    private bool limites()
    {
        foreach (Transform hijo in transform)
        {
            int x = Mathf.RoundToInt(hijo.transform.position.x);
            int y = Mathf.RoundToInt(hijo.transform.position.y);
            if (x < 0 || x >= ancho || y < 0 || y >= alto)
            {
                return false;
            }
            else if (grid[x, y] != null)
            {
                return false;
            }
        }
        return true;
    }

    private void RevisarLineas()
    {
        // Scans from the top down; after a clear, row i holds the row from above, already found
        // not full, so moving on to i - 1 misses nothing. Example: rows 3 and 4 full, row 4 clears
        // and the rows above drop, then row 3 clears, for 200 points.
        for (int i = alto - 1; i >= 0; i--)
        {
            if (TieneLinea(i))
            {
                BorrarLinea(i);
                BajarLinea(i);
            }
        }
    }

    private bool TieneLinea(int i)
    {
        // Returns at the first empty cell, so only a full row reaches the scoring below, which
        // adds 100 points per row.
        for (int j = 0; j < ancho; j++)
        {
            if (grid[j, i] == null)
            {
                return false;
            }
        }

        Puntaje += 100;
        Lineas = Lineas + 1;
        AumentarNivelDificultad();
        Debug.Log("Puntaje: " + Puntaje + " Lineas: " + Lineas);

        return true;
    }

    private void BorrarLinea(int i)
    {
        for (int j = 0; j < ancho; j++)
        {
            Destroy(grid[j, i].gameObject);
            grid[j, i] = null;
        }
    }

    private void BajarLinea(int i)
    {
        // Starting at the emptied row i moves nothing, and for i = 0 it never writes to row -1.
        for (int y = i; y < alto; y++)
        {
            for (int j = 0; j < ancho; j++)
            {
                if (grid[j, y] != null)
                {
                    // Each block moves down one cell in the grid and one unit in world space, so
                    // its position and index stay in step.
                    grid[j, y - 1] = grid[j, y];
                    grid[j, y] = null;
                    grid[j, y - 1].transform.position -= new Vector3(0, 1, 0);
                }
            }
        }
    }

    /// <summary>
    /// The level changes when the line total reaches one of these values; the gaps grow by one each
    /// level, 3, 7, 12 and so on. It runs for each line counted, so a landing that clears several
    /// rows passes every total.
    /// </summary>
    private void AumentarNivelDificultad()
    {
        switch (Lineas)
        {
            case 3:
                NivelDificultad = 1;
                break;
            case 7:
                NivelDificultad = 2;
                break;
            case 12:
                NivelDificultad = 3;
                break;
            case 18:
                NivelDificultad = 4;
                break;
            case 25:
                NivelDificultad = 5;
                break;
            case 33:
                NivelDificultad = 6;
                break;
            case 42:
                NivelDificultad = 7;
                break;
            case 52:
                NivelDificultad = 8;
                break;
            case 63:
                NivelDificultad = 9;
                break;
            case 75:
                NivelDificultad = 10;
                break;
            case 88:
                NivelDificultad = 11;
                break;
            case 102:
                NivelDificultad = 12;
                break;
            default:
                break;
        }
    }

    private void AumentarDificultad()
    {
        // Each level shortens the fall interval by 0.05 s, from 0.75 at level 1 to 0.20 at level
        // 12; level 0 leaves the current value unchanged.
        switch (NivelDificultad)
        {
            case 1:
                tiempoCaida = 0.75f;
                Debug.Log(tiempoCaida);
                break;
            case 2:
                tiempoCaida = 0.70f;
                Debug.Log(tiempoCaida);
                break;
            case 3:
                tiempoCaida = 0.65f;
                Debug.Log(tiempoCaida);
                break;
            case 4:
                tiempoCaida = 0.60f;
                Debug.Log(tiempoCaida);
                break;
            case 5:
                tiempoCaida = 0.55f;
                Debug.Log(tiempoCaida);
                break;
            case 6:
                tiempoCaida = 0.50f;
                Debug.Log(tiempoCaida);
                break;
            case 7:
                tiempoCaida = 0.45f;
                Debug.Log(tiempoCaida);
                break;
            case 8:
                tiempoCaida = 0.40f;
                Debug.Log(tiempoCaida);
                break;
            case 9:
                tiempoCaida = 0.35f;
                Debug.Log(tiempoCaida);
                break;
            case 10:
                tiempoCaida = 0.30f;
                Debug.Log(tiempoCaida);
                break;
            case 11:
                tiempoCaida = 0.25f;
                Debug.Log(tiempoCaida);
                break;
            case 12:
                tiempoCaida = 0.20f;
                Debug.Log(tiempoCaida);
                break;
            default:
                break;
        }
    }
}
