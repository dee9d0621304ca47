using UnityEngine;
using Xunit;

public class InicioTests : Prueba
{
    [Fact]
    public void UnaInstalacionNuevaAbreMenuConElPanelInicialYVaALasInstrucciones()
    {
        Arrancar();
        Assert.Equal("Menu", Motor.escenaActual);
        Assert.True(Activo("panelInicial"));

        Orden("click BotonInstrucciones");
        Motor.Fotograma();
        Assert.Equal("Instrucciones", Motor.escenaActual);
        Assert.Contains("banner hidden", Salida);

        Orden("click BotonMenu");
        Motor.Fotograma();
        Assert.Equal("Menu", Motor.escenaActual);
        Assert.True(Activo("panelInicial"));
    }
}
