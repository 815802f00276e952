-- Schema of the MySQL database `quavomex`: the database behind the `MySQLQuavomex` setting
-- (BaseRepository.ConnectionMySQLQuavomex()), the source that ImportacaoRepository reads and copies into
-- `cysatix`. Only the tables and columns its queries read. Run once on an empty database.

-- Members, titles and places

CREATE TABLE estados (
  Codigo_Regiao INT NOT NULL,
  Codigo_Estado INT NOT NULL,
  uf CHAR(2),
  PRIMARY KEY (Codigo_Regiao, Codigo_Estado)
);

CREATE TABLE cidades (
  Codigo_Regiao INT NOT NULL,
  Codigo_Estado INT NOT NULL,
  Codigo_Cidade INT NOT NULL,
  cidade VARCHAR(150),
  PRIMARY KEY (Codigo_Regiao, Codigo_Estado, Codigo_Cidade)
);

CREATE TABLE filiados (
  Codigo_Filiado INT NOT NULL,
  Nome VARCHAR(255),
  CNPJ VARCHAR(20),
  Site VARCHAR(255),
  Email VARCHAR(255),
  Cat_Contribuicao VARCHAR(50),
  Grupo_CENP VARCHAR(50),
  Codigo_Categoria INT,
  Estado1 VARCHAR(100),
  Estado2 VARCHAR(100),
  Estado3 VARCHAR(100),
  Codigo_Regiao INT,
  Codigo_Estado INT,
  Codigo_Cidade INT,
  Logradouro VARCHAR(100),
  Nome_Logradouro VARCHAR(255),
  Numero VARCHAR(20),
  Complemento VARCHAR(255),
  Bairro VARCHAR(255),
  Cep VARCHAR(10),
  Status CHAR(1),
  PRIMARY KEY (Codigo_Filiado)
);

CREATE TABLE publicacoes (
  Codigo_Publica INT NOT NULL,
  Nome_Publica VARCHAR(255),
  Status CHAR(1),
  Codigo_Filiado INT,
  Codigo_TipoPub INT,
  Codigo_Period INT,
  Codigo_TipoCirc INT,
  Codigo_CatPublica INT,
  Domingo INT,
  Segunda INT,
  Terca INT,
  Quarta INT,
  Quinta INT,
  Sexta INT,
  Sabado INT,
  Codigo_Regiao INT,
  Codigo_Estado INT,
  Codigo_Cidade INT,
  PRIMARY KEY (Codigo_Publica)
);

-- Editions and prices, per title, period (yyyymm) and periodicity

CREATE TABLE edicoes_ije (
  codigo_publica INT NOT NULL,
  periodo INT NOT NULL,
  Periodicidade INT NOT NULL,
  Ultimo_Mes INT,
  PRIMARY KEY (codigo_publica, periodo, Periodicidade)
);

CREATE TABLE precos (
  Codigo_Publica INT NOT NULL,
  Periodo INT NOT NULL,
  Periodicidade INT NOT NULL,
  Ordem INT NOT NULL,
  PR_02 DECIMAL(10,2),
  PR_03 DECIMAL(10,2),
  PRIMARY KEY (Codigo_Publica, Periodo, Periodicidade, Ordem)
);

-- Newspapers: circulation by weekday (tijeam01) and by state (tijeam02)

CREATE TABLE tijeam01 (
  codigo_publica INT,
  periodo INT,
  Tipo_Resumo INT,
  VAvulsa_Assina INT,
  Divulgado INT,
  Domingo INT,
  Segunda INT,
  Terca INT,
  Quarta INT,
  Quinta INT,
  Sexta INT,
  Sabado INT,
  edicaoDigital_BR_EX INT
);

CREATE TABLE tijeam02 (
  codigo_publica INT,
  periodo INT,
  uf CHAR(2),
  Dom_Avulsa INT,
  SegSab_Avulsa INT,
  Dom_Assinatura INT,
  SegSab_Assinatura INT,
  Domingo_Capital INT,
  Domingo_Interior INT,
  SegSab_Capital INT,
  SegSab_Interior INT,
  SegDom_Capital INT,
  SegDom_Interior INT
);

-- Magazines: one family of tables per kind of title (az, ma, ro, ve, mcda, ccda, rvpgdigital):
-- 01 = the edition header, 02 = circulation by state, 03 = circulation by edition

CREATE TABLE tijeaz01 (
  Codigo_Publica INT,
  periodo INT,
  Periodicidade INT,
  Divulgado INT
);

CREATE TABLE tijeaz02 (
  codigo_publica INT,
  periodo INT,
  Periodicidade INT,
  Divulgado INT,
  uf CHAR(2),
  VendaAvulsa_Capital INT,
  VendaAvulsa_Interior INT,
  Assinaturas_Capital INT,
  Assinaturas_Interior INT
);

CREATE TABLE tijeaz03 (
  Codigo_Publica INT,
  Periodo INT,
  Periodicidade INT,
  Edicao INT,
  EdicaoDigital_BR INT,
  EdicaoDigital_EX INT,
  EdicaoDigitalSS_BR INT,
  EdicaoDigitalSS_EX INT,
  VendaAvulsa_Br INT,
  VendaAtacado_Br INT,
  VendaAvulsa_Ex INT,
  AvulsaCasada_Br INT,
  AvulsaVarejo_Br INT,
  AssinaPagas_Br INT,
  AssinaAtacado_Br INT,
  AssinaPagas_Ex INT,
  AssinaCasada_Br INT,
  VendaNaoLocalizavel_Br INT,
  AssinaturaNaoLocalizavel_Br INT
);

CREATE TABLE tijema01 (
  Codigo_Publica INT,
  periodo INT,
  Periodicidade INT,
  Divulgado INT
);

CREATE TABLE tijema02 (
  codigo_publica INT,
  periodo INT,
  Periodicidade INT,
  Divulgado INT,
  uf CHAR(2),
  Circul_Paga_Capital INT,
  Circul_Paga_Interior INT,
  Circul_Gratuita_Capital INT,
  Circul_Gratuita_Interior INT
);

CREATE TABLE tijema03 (
  Codigo_Publica INT,
  Periodo INT,
  Periodicidade INT,
  Edicao INT,
  EdicaoDigitalG_BR INT,
  EdicaoDigitalG_EX INT,
  Pedido_Pago INT,
  Pedido_Gratis INT,
  Venda_Avulsa INT,
  Assinaturas INT
);

CREATE TABLE tijero01 (
  Codigo_Publica INT,
  periodo INT,
  Periodicidade INT,
  Divulgado INT
);

CREATE TABLE tijero02 (
  codigo_publica INT,
  periodo INT,
  Periodicidade INT,
  Divulgado INT,
  uf CHAR(2),
  Circul_Paga_Capital INT,
  Circul_Paga_Interior INT,
  Circul_Control_Capital INT,
  Circul_Control_Interior INT
);

CREATE TABLE tijero03 (
  Codigo_Publica INT,
  Periodo INT,
  Periodicidade INT,
  Edicao INT,
  EdicaoDigital_BR INT,
  EdicaoDigitalG_BR INT,
  EdicaoDigital_EX INT,
  EdicaoDigitalG_EX INT,
  Pedido_Pago INT,
  Pedido_Gratis INT,
  Lista_Clube INT,
  Lista_Autenticadas INT,
  Venda_Avulsa INT,
  Assinaturas INT
);

CREATE TABLE tijeve01 (
  Codigo_Publica INT,
  periodo INT,
  Periodicidade INT,
  Divulgado INT
);

CREATE TABLE tijeve02 (
  codigo_publica INT,
  periodo INT,
  Periodicidade INT,
  Divulgado INT,
  uf CHAR(2),
  Circul_Paga_Capital INT,
  Circul_Paga_Interior INT,
  Circul_Gratuita_Capital INT,
  Circul_Gratuita_Interior INT
);

CREATE TABLE tijeve03 (
  Codigo_Publica INT,
  Periodo INT,
  Periodicidade INT,
  Edicao INT,
  EdicaoDigital_BR INT,
  EdicaoDigitalG_BR INT,
  EdicaoDigital_EX INT,
  EdicaoDigitalG_EX INT,
  Pedido_Pago INT,
  Pedido_Gratis INT,
  Lista_Clube INT,
  Lista_Autenticadas INT,
  Venda_Avulsa INT,
  Assinaturas INT
);

CREATE TABLE tijemcda01 (
  Codigo_Publica INT,
  periodo INT,
  Periodicidade INT,
  Divulgado INT
);

CREATE TABLE tijemcda02 (
  codigo_publica INT,
  periodo INT,
  Periodicidade INT,
  Divulgado INT,
  uf CHAR(2),
  Circul_Paga_Capital INT,
  Circul_Paga_Interior INT,
  Circul_Control_Capital INT,
  Circul_Control_Interior INT
);

CREATE TABLE tijemcda03 (
  Codigo_Publica INT,
  Periodo INT,
  Periodicidade INT,
  Edicao INT,
  EdicaoDigital_BR INT,
  EdicaoDigitalG_BR INT,
  EdicaoDigital_EX INT,
  EdicaoDigitalG_EX INT,
  ParticipantePagoBr INT,
  ParticipanteGratuitoBr INT,
  ListaAssociadoPagoBr INT,
  ListaAssociadoGratuitoBr INT,
  ListaConsumidorPagoBr INT,
  ListaConsumidorGratuitoBr INT,
  ListaParticipanteBr INT,
  Venda_Avulsa INT,
  Assinaturas INT
);

CREATE TABLE tijeccda01 (
  Codigo_Publica INT,
  periodo INT,
  Periodicidade INT,
  Divulgado INT
);

CREATE TABLE tijeccda02 (
  codigo_publica INT,
  periodo INT,
  Periodicidade INT,
  Divulgado INT,
  uf CHAR(2),
  Circul_Paga_Capital INT,
  Circul_Paga_Interior INT,
  Circul_Gratuita_Capital INT,
  Circul_Gratuita_Interior INT
);

CREATE TABLE tijeccda03 (
  Codigo_Publica INT,
  Periodo INT,
  Periodicidade INT,
  Edicao INT,
  EdicaoDigital_BR INT,
  EdicaoDigitalG_BR INT,
  EdicaoDigital_EX INT,
  EdicaoDigitalG_EX INT,
  ParticipantePagoBr INT,
  ParticipanteGratuitoBr INT,
  ListaAssociadoPagoBr INT,
  ListaAssociadoGratuitoBr INT,
  ListaConsumidorPagoBr INT,
  ListaConsumidorGratuitoBr INT,
  ListaParticipanteBr INT,
  Venda_Avulsa INT,
  Assinaturas INT
);

CREATE TABLE tijervpgdigital01 (
  Codigo_Publica INT,
  periodo INT,
  Periodicidade INT,
  Divulgado INT
);

CREATE TABLE tijervpgdigital02 (
  codigo_publica INT,
  periodo INT,
  Periodicidade INT,
  Divulgado INT,
  uf CHAR(2),
  VendaAvulsa_Capital INT,
  VendaAvulsa_Interior INT,
  Assinaturas_Capital INT,
  Assinaturas_Interior INT
);

CREATE TABLE tijervpgdigital03 (
  Codigo_Publica INT,
  Periodo INT,
  Periodicidade INT,
  Edicao INT,
  VendaAvulsa_Br INT,
  VendaAtacado_Br INT,
  VendaAvulsa_Ex INT,
  AvulsaCasada_Br INT,
  AvulsaVarejo_Br INT,
  AssinaPagas_Br INT,
  AssinaAtacado_Br INT,
  AssinaPagas_Ex INT,
  AssinaCasada_Br INT,
  AvulsaNaoLocalizavel_Br INT
);

-- Magazine breakdowns by line of business (ramos) and by job title (cargos)

CREATE TABLE ramos (
  codigo_publica INT,
  periodo INT,
  Periodicidade INT,
  Divulgado INT,
  ordem INT,
  ramos VARCHAR(255),
  empresas INT,
  exemplares INT
);

CREATE TABLE cargos (
  codigo_publica INT,
  periodo INT,
  Periodicidade INT,
  Divulgado INT,
  ordem INT,
  cargos VARCHAR(255),
  exemplares INT
);
