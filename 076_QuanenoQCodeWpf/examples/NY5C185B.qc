[Option]
ICBody = NY5C185B
Client = Quaneno
