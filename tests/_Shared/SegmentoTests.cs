/*
 * Seeds three segments and three subsegments in MySQL and checks that the list has one row per
 * subsegment. Rows are ordered by segment name, then subsegment name, and carry both ids.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests._Shared
{
    public class SegmentoTests
    {
        [Fact]
        public void ListsEverySubsegmentUnderItsSegmentSorted()
        {
            Db.MySql("DELETE FROM tb_categoria_publica WHERE Id IN (90901, 90902, 90903)");
            Db.MySql("DELETE FROM tb_subcategoria_publica WHERE Id IN (90901, 90902, 90903)");
            Db.MySql("INSERT INTO tb_categoria_publica (Id, ds_categoria) VALUES (90901, 'Seg909 B'), (90902, 'Seg909 A'), (90903, 'Seg909 Vazio')");
            Db.MySql("INSERT INTO tb_subcategoria_publica (Id, id_categoria, ds_subcategoria) VALUES (90901, 90901, 'Sub Z'), (90902, 90901, 'Sub Y'), (90903, 90902, 'Sub X')");

            var segmentos = Api.Json(Api.Send(HttpMethod.Get, "_Shared/Segmento"))
                .Where(s => ((string)s["descricaoSegmento"]).StartsWith("Seg909")).ToList();

            // 'Seg909 Vazio' has no subsegment and is expected absent, so a segment only appears
            // through its subsegments.
            Assert.Equal(new[] { "Seg909 A/Sub X", "Seg909 B/Sub Y", "Seg909 B/Sub Z" },
                segmentos.Select(s => s["descricaoSegmento"] + "/" + s["descricaoSubsegmento"]));
            Assert.Equal(new[] { 90902, 90901, 90901 }, segmentos.Select(s => (int)s["idSegmento"]));
            // The second row is 'Seg909 B/Sub Y', which was inserted as subsegment 90902.
            Assert.Equal(90902, (int)segmentos[1]["idSubsegmento"]);
        }
    }
}
