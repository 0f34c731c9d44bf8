// Does Unity's part for the scripts in src/: builds the scene, runs the frames, reads the keys and
// draws the board in the terminal.
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using static LogicaTetrominos;
using Object = UnityEngine.Object;

public static class Escena
{
    // The tetromino prefabs I, O, T, S, Z, J and L: the point each turns about, then its cells.
    public static readonly GameObject[] prefabs =
    {
        Pieza(0.5f, -1.5f, -1, -1, 0, -1, 1, -1, 2, -1),
        Pieza(0.5f, -0.5f, 0, 0, 1, 0, 0, -1, 1, -1),
        Pieza(0, -1, -1, -1, 0, -1, 1, -1, 0, 0),
        Pieza(0, -1, -1, -1, 0, -1, 0, 0, 1, 0),
        Pieza(0, -1, -1, 0, 0, 0, 0, -1, 1, -1),
        Pieza(0, -1, -1, 0, -1, -1, 0, -1, 1, -1),
        Pieza(0, -1, 1, 0, -1, -1, 0, -1, 1, -1),
    };

    private static GameObject Pieza(float x, float y, params int[] celdas)
    {
        GameObject pieza = Player.Asset(new GameObject());
        Serializar(pieza.AddComponent<LogicaTetrominos>(), "puntoRotacion", new Vector3(x, y, 0));
        for (int i = 0; i < celdas.Length; i += 2)
        {
            Transform bloque = new GameObject().transform;
            bloque.parent = pieza.transform;
            bloque.position = new Vector3(celdas[i], celdas[i + 1], 0);
        }
        return pieza;
    }

    // Sets a private [SerializeField] as Unity's serializer would.
    private static void Serializar(object componente, string campo, object valor) =>
        componente.GetType().GetField(campo, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(componente, valor);

    // The one scene; new pieces fill rows 16 and 17.
    public static void Construir(int buildIndex)
    {
        Serializar(new GameObject().AddComponent<Fps>(), "CantidadFps", 60);
        var generador = new GameObject();
        generador.transform.position = new Vector3(4, 17, 0);
        generador.AddComponent<GenerarTetratominos>().tetratominos = prefabs;
    }

    public static void Main()
    {
        Console.Clear();
        if (!Console.IsErrorRedirected)
        {
            // Clears what a longer log line left under the board.
            Console.Error.NewLine = "\x1b[K\n";
        }
        Player.builder = Construir;
        Player.Load(0);
        Stopwatch reloj = Stopwatch.StartNew();
        while (true)
        {
            double inicio = reloj.Elapsed.TotalSeconds;
            if (Console.KeyAvailable && Enum.TryParse(Console.ReadKey(true).Key.ToString(), out KeyCode tecla))
            {
                Input.down.Add(tecla);
                Input.held.Add(tecla);
            }
            Time.time = (float)inicio;
            Player.Frame();
            Dibujar();
            if (Application.targetFrameRate > 0)
            {
                double resto = 1.0 / Application.targetFrameRate - (reloj.Elapsed.TotalSeconds - inicio);
                Thread.Sleep(TimeSpan.FromSeconds(Math.Max(resto, 0)));
            }
        }
    }

    private static void Dibujar()
    {
        var llenas = Object.FindObjectsOfType<Transform>().Where(bloque => bloque.parent != null)
            .Select(bloque => (Mathf.RoundToInt(bloque.position.x), Mathf.RoundToInt(bloque.position.y))).ToHashSet();
        var tablero = new StringBuilder();
        for (int y = alto - 1; y >= 0; y--)
        {
            tablero.Append('|');
            for (int x = 0; x < ancho; x++)
            {
                tablero.Append(llenas.Contains((x, y)) ? "[]" : " .");
            }
            tablero.Append("|\n");
        }
        tablero.Append('+').Append('-', 2 * ancho).Append("+\n");
        Console.SetCursorPosition(0, 0);
        Console.Out.Write(tablero);
    }
}
