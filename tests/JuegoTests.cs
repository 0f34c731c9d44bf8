// One test for each job of the game, run through the scripts as example/ joins them.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static LogicaTetrominos;
using static UnityEngine.KeyCode;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test rebuilds the scene with Player.Load, and all of them share the static scene, input
/// and score state. This is why the assembly runs the tests one at a time.
/// </summary>
public class JuegoTests
{
    private static readonly GameObject I = Escena.prefabs[0], O = Escena.prefabs[1];
    /// <summary>
    /// The test clock. Cargar sets it to 0 and Soltar moves it forward, so each frame's Time.time
    /// is later than the one before.
    /// </summary>
    private static float t;

    private static void Cargar(GameObject pieza)
    {
        // The score fields are static and Player.Load does not touch them, so they are zeroed
        // before each load.
        Puntaje = Lineas = NivelDificultad = 0;
        Player.builder = Escena.Construir;
        Player.Load(0);
        // This is set after Awake but before the first frame, whose Start calls come after it, so
        // the spawned piece is the given one.
        GenerarTetratominos.Instance.tetratominos = new[] { pieza };
        Cuadro(t = 0);
    }

    /// <summary>
    /// Each key goes into both sets, so it counts as pressed and as held for this one frame.
    /// Player.Frame clears both sets at the end.
    /// </summary>
    private static void Cuadro(float tiempo, params KeyCode[] teclas)
    {
        Time.time = tiempo;
        Input.down.UnionWith(teclas);
        Input.held.UnionWith(teclas);
        Player.Frame();
    }

    /// <summary>
    /// The falling piece is the only enabled LogicaTetrominos. Single throws if there are none or
    /// more than one.
    /// </summary>
    private static LogicaTetrominos Pieza => Object.FindObjectsOfType<LogicaTetrominos>().Single(p => p.enabled);

    private static Vector3 Posicion => Pieza.transform.position;

    // The cells of the pieces' blocks, all landed pieces' when none is given.
    private static string Celdas(params LogicaTetrominos[] piezas) => string.Join(" ",
        (piezas.Length > 0 ? piezas : Object.FindObjectsOfType<LogicaTetrominos>().Where(p => !p.enabled))
        .SelectMany(p => p.transform.Cast<Transform>())
        .Select(b => Mathf.RoundToInt(b.position.x) + "," + Mathf.RoundToInt(b.position.y)).Order());

    // Moves the falling piece dx columns, then holds Down until it lands.
    private static void Soltar(int dx)
    {
        // The piece is kept here because, once it lands and is disabled, Pieza would find the next
        // one instead.
        LogicaTetrominos pieza = Pieza;
        for (; dx != 0; dx -= Math.Sign(dx))
        {
            // There is one arrow per frame, and each frame moves one column. For example, dx = -3
            // gives three LeftArrow frames.
            Cuadro(t += 0.01f, dx < 0 ? LeftArrow : RightArrow);
        }
        while (pieza.enabled)
        {
            Cuadro(t += 0.05f, DownArrow);
        }
    }

    [Fact]
    public void ElPrimerCuadroFijaLosFps()
    {
        Application.targetFrameRate = -1;
        Cargar(O);
        Assert.Equal(60, Application.targetFrameRate);
    }

    [Fact]
    public void UnSegundoGeneradorSeDestruyeYSoloSaleUnaPieza()
    {
        // A second generator is added next to Construir's one.
        Player.builder = i => { Escena.Construir(i); new GameObject().AddComponent<GenerarTetratominos>(); };
        Player.Load(0);
        Cuadro(0);
        Assert.True(Object.FindObjectsOfType<GenerarTetratominos>().Single() == GenerarTetratominos.Instance);
        Assert.Equal(new Vector3(4, 17, 0), Posicion);
    }

    [Fact]
    public void LasFlechasMuevenUnaCeldaYLaParedLasDetiene()
    {
        Cargar(O);
        Cuadro(0.01f, LeftArrow);
        Assert.Equal(3, Posicion.x);
        // The O starts at x = 4 and is stopped at x = 8 when it reaches the right wall.
        for (int i = 0; i < 6; i++)
        {
            Cuadro(0.02f, RightArrow);
        }
        Assert.Equal(8, Posicion.x);
    }

    [Fact]
    public void ArribaGiraYElGiroFueraDelTableroSeDeshace()
    {
        Cargar(I);
        Cuadro(0.01f, UpArrow);
        Assert.Equal("5,14 5,15 5,16 5,17", Celdas(Pieza));
        for (int i = 0; i < 4; i++)
        {
            Cuadro(0.02f, D);
        }
        Cuadro(0.03f, W);
        Assert.Equal("9,14 9,15 9,16 9,17", Celdas(Pieza));
    }

    [Fact]
    public void LaPiezaCaeCadaTiempoCaidaOVeinteVecesAntesConAbajo()
    {
        Cargar(O);
        Cuadro(0.05f);
        Assert.Equal(17, Posicion.y);
        Cuadro(0.06f, S);
        Assert.Equal(16, Posicion.y);
        // With the last fall at 0.06, 0.85 is still too early and 0.87 is not.
        Cuadro(0.85f);
        Assert.Equal(16, Posicion.y);
        Cuadro(0.87f);
        Assert.Equal(15, Posicion.y);
    }

    [Fact]
    public void LaPiezaQueTocaElSueloSeQuedaYSaleOtra()
    {
        Cargar(O);
        Soltar(0);
        Assert.Equal("4,0 4,1 5,0 5,1", Celdas());
        Assert.Equal(new Vector3(4, 17, 0), Posicion);
    }

    [Fact]
    public void UnaFilaLlenaSeBorraYSumaPuntos()
    {
        Cargar(I);
        Soltar(-3);
        // The piece already spawned is still an I, so Soltar(1) fills columns 4–7. Only Soltar(4)
        // drops an O, on columns 8–9. Row 0 is cleared, and the O's top cells fall to row 0.
        GenerarTetratominos.Instance.tetratominos = new[] { O };
        Soltar(1);
        Soltar(4);
        Assert.Equal(100, Puntaje);
        Assert.Equal(1, Lineas);
        Assert.Equal("8,0 9,0", Celdas());
    }

    [Fact]
    public void DosFilasDeUnGolpeNoSaltanUnNivel()
    {
        Cargar(O);
        Lineas = 2;
        // Five O's side by side fill columns 0–9 of rows 0 and 1, which takes Lineas from 2 to 4.
        foreach (int dx in new[] { -4, -2, 0, 2, 4 })
        {
            Soltar(dx);
        }
        Cuadro(t += 0.01f);
        Assert.Equal(4, Lineas);
        Assert.Equal(1, NivelDificultad);
        Assert.Equal(0.75f, Pieza.tiempoCaida);
    }

    [Fact]
    public void LlegarArribaReiniciaLaPartida()
    {
        Cargar(O);
        Puntaje = Lineas = NivelDificultad = 1;
        // Nine O's in columns 4–5 stack up to rows 0–17, which reaches the rows where new pieces
        // appear.
        for (int i = 0; i < 9; i++)
        {
            Soltar(0);
        }
        Assert.Equal(0, Puntaje + Lineas + NivelDificultad);
        // The reload brought back all seven prefabs, so O is set again before the first frame
        // spawns a piece.
        GenerarTetratominos.Instance.tetratominos = new[] { O };
        Cuadro(t += 0.01f);
        Soltar(0);
        Assert.Equal("4,0 4,1 5,0 5,1", Celdas());
    }
}
