/*
 * A fresh install must open Menu on panelInicial, go to Instrucciones with the banner hidden, and
 * come back to Menu through BotonMenu.
 */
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

        Pulsar("BotonInstrucciones");
        Assert.Equal("Instrucciones", Motor.escenaActual);
        Assert.Contains("banner hidden", Salida);

        Pulsar("BotonMenu");
        Assert.Equal("Menu", Motor.escenaActual);
        Assert.True(Activo("panelInicial"));
    }
}
